/*
 * Shows the enabled star or the disabled star according to the flag, never both.
 */
using UnityEngine;

public class WorldDomItemStar : MonoBehaviour {
    public GameObject disabledStar;
    public GameObject enabledStar;
    
	public void enable (bool isEnabled) {
        disabledStar.SetActive(!isEnabled);
        enabledStar.SetActive(isEnabled);
    }
}
