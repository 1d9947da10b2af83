using UnityEngine;

/// <summary>
/// Buy-time button: a Button with a countdown ring and the number of time tokens left.
/// </summary>
public class CountdownButton : Button
{
	public CountdownCircle countdownCircle;
	public TextMesh creditsLabel;

	/// <summary>
	/// Draws the ring with the values AllStarCountDownOverlay uses; call once per object.
	/// </summary>
	public void init()
	{
		countdownCircle.init(300.0f, 250.0f, 100);
	}

	/// <summary>
	/// Not GameObject.SetActive: the button stays on screen and only stops taking taps.
	/// </summary>
	public void setActive(bool isActive)
	{
		setEnabled(isActive);
	}

	public void setCredits(int credits)
	{
		creditsLabel.text = credits.ToString();
	}
}
