/*
 * Serializable settings for a match: mode, ids, match data, boots and both teams.
 */
using UnityEngine;

[System.Serializable]
public class MatchConfig
{
	public int worldDomIndex;
	public int challengeId;
	public string matchId;
	public string gameMode;
	
	public MatchData matchData;
	public BootsData bootsData;
	
	public TeamConfig playerTeam;
	public TeamConfig opponentTeam;	
}
