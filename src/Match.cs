/*
 * Serializable record of one match: its config, formation, timing and bought time, both sides'
 * goals and goal times, the player's score and streak, and forfeit.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Match
{
	public MatchConfig matchConfig;
	
	public int formationIndex;
	
	public float time;
	public float totalTime;
	public bool hasBoughtTime;
	
	public int playerNumGoals;	
	public int playerNumGoalsInARow;
	public int playerScore;
	
	public int opponentNumGoals;	
	public int opponentTargetNumGoals;
	
	public bool hasForfeited;
	
	public int[] opponentGoalTimes;
	public List<int> playerGoalTimes;
}
