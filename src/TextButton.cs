using UnityEngine;

/// <summary>
/// Tab button: the selected tab shows a white label, the others a grey one.
/// </summary>
public class TextButton : Button
{
	public void setSelected(bool isSelected)
	{
		label.color = isSelected ? Color.white : Color.grey;
	}
}
