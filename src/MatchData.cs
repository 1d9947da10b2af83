/// <summary>
/// One match as loaded from the matches table: opponent team, goal range, per-half formation and
/// camera ids, and goalkeeper movement values. Unlike the scenario data, its goalkeeper fields have
/// no set defaults.
/// </summary>
public class MatchData {
	public string matchId = null;
	public string teamId = null;
    public int worldDomIndex;
	public int minGoals = 0;
	public int maxGoals = 0;

	public string firstHalfFormationId = null;
	public string firstHalfCameraId = null;
	public string secondHalfFormationId = null;
	public string secondHalfCameraId = null;

	public float gkSideSpeed;
	public float gkSpeed;
	public float gkDiveLength;
	public float firstHalfGKSideSpeed;
	public float firstHalfGKSpeed;
	public float firstHalfGKDiveLength;
	public float secondHalfGKSideSpeed;
	public float secondHalfGKSpeed;
	public float secondHalfGKDiveLength;
}
