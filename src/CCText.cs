using UnityEngine;

/// <summary>
/// The game's text component; it shows its text through the TextMesh on the same object and adds
/// one if there is none.
/// </summary>
public class CCText : MonoBehaviour
{
	private TextMesh textMesh
	{
		get
		{
			TextMesh mesh = GetComponent<TextMesh>();
			return mesh != null ? mesh : gameObject.AddComponent<TextMesh>();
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
