/*
 * Shows or hides this dot's selected-state child object.
 */
using UnityEngine;

public class SwipeScreenDot : MonoBehaviour {

    public GameObject selected;

    public void select(bool shouldSelect) {
        selected.SetActive(shouldSelect);
    }

}
