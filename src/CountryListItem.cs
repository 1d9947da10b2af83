using UnityEngine;

public class CountryListItem : MonoBehaviour {
    
    public TextMesh label;
    public FlagRenderer flag;
    
    /// <summary>
    /// text is a strings key; the flag is clipped to the list's viewRect.
    /// </summary>
    public void init(string text, string id, Rect viewRect) {
        label.text = StringsStore.retrieve(text);
        flag.init(id, viewRect);
    }
}
