using UnityEngine;

public class IxroBexSplashMenu : MonoBehaviour 
{
	public CCText disclaimerText;
	public ValueBarTextured loadingProgressBar;
	
	/// <summary>
	/// The bar starts at 0. SplashMenu's steps add 0.2 + 0.25 (database) + 0.25 (billing) + 0.25
	/// (profile or network) = 0.95, plus 0.05 when the encryption fix runs.
	/// </summary>
	public void init(string text)
	{
		Transform disclaimerTextT = disclaimerText.transform;
		disclaimerText.Text = text;
		disclaimerTextT.position = new Vector3(disclaimerTextT.position.x, Dimensions.bottom, disclaimerTextT.position.z); 
		
		loadingProgressBar.init(string.Empty, 0);
	}
	
	/// <summary>
	/// stepName is a label for the step and does not affect the bar.
	/// </summary>
	public void addToLoadingProgress(float value, string stepName)
	{
		loadingProgressBar.addValue(value);
	}
}
