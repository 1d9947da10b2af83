using UnityEngine;

/// <summary>
/// The game's text component; it shows its text through the TextMesh on the same object.
/// </summary>
public class CCText : MonoBehaviour
{
	private TextMesh textMesh
	{
		get
		{
			return GetComponent<TextMesh>();
		}
	}

	public string Text
	{
		get
		{
			return textMesh.text;
		}
		set
		{
			textMesh.text = value;
		}
	}

	public Color Color
	{
		get
		{
			return textMesh.color;
		}
		set
		{
			textMesh.color = value;
		}
	}
}
