using UnityEngine;
using System.Globalization;

/// <summary>
/// One of the four ranking rows on the main-menu tile. A null score leaves the row empty.
/// </summary>
public class FanChallengeTileItem : MonoBehaviour {

	public TextMesh position;
	public TextMesh country;
	public TextMesh goals;
	public FlagRenderer flag;

	public void init(FanChallengeScoreData scoreData, bool isPlayerScore) {
		flag.gameObject.SetActive(scoreData != null);
		if (scoreData == null) {
			position.text = string.Empty;
			country.text = string.Empty;
			goals.text = string.Empty;
			return;
		}

		position.text = scoreData.position.ToString();
		country.text = StringsStore.retrieve(scoreData.country);
		country.color = isPlayerScore ? StickUtil.greenColor : Color.white;
		goals.text = scoreData.goals.ToString("N0", CultureInfo.CurrentCulture);
		flag.init(scoreData.country);
	}
}
