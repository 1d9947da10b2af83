/*
 * Shows a trophy tile's star total as "n / max" and covers it with the overlay while it is locked.
 */
using UnityEngine;

public class WorldDomTrophyTile : MonoBehaviour {
	public GameObject overlay;
	public CCText stars;
	
	public void init(bool isUnlocked, int numStars, int maxStars) {
		overlay.SetActive(!isUnlocked);
		stars.Text = numStars.ToString()+ " / " + maxStars.ToString();
	}
	
}
