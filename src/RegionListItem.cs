/*
 * Sets the label to the StringsStore text found under the given key.
 */
using UnityEngine;

public class RegionListItem : MonoBehaviour {
    
    public TextMesh label;
    
    public void init(string text) {
        label.text = StringsStore.retrieve(text);
    }
}
