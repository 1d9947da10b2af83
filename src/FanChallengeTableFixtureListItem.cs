using UnityEngine;

/// <summary>
/// Fixture row: the date the fixture ends, the opponent and the fixture's status.
/// </summary>
public class FanChallengeTableFixtureListItem : MonoBehaviour {

	public TextMesh date;
	public TextMesh opponent;
	public TextMesh status;

	public void init(FanChallengeFixtureData fixture) {
		date.text = StickUtil.dateFromUnixEpoch((uint)fixture.endTime).ToString("dd/MM");
		opponent.text = StringsStore.retrieve("vs") + " " + fixture.opponentTeam;
		status.text = fixture.status;
	}
}
