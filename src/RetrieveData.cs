/*
 * Serializable record types for leaderboard entries, score summaries, user profiles and per-match
 * results; they hold data only and carry no logic.
 */
using System;
using UnityEngine;
using System.Json;

/// <summary>
/// Serializable lets Unity's serializer handle these public fields.
/// </summary>
[Serializable]
public class TimeAttackData
{
	public int playerId;
	public string displayName;
	public string onlineProfile;	// "" if not set
	public string region;
	public string avatar;
	public FanTeam fanTeam;
	public int position;
	public int score;
}

[Serializable]
public class TimeAttackHighScoreData {
	public int total;
	/// <summary>
	/// One TimeAttackData per entry, alongside a separate total count.
	/// </summary>
	public TimeAttackData[] timeAttackData;
}

[Serializable]
public class TimeAttackScoreData 
{
	public int playerId;
	public string displayName;
	public string onlineProfile;	// "" if not set
	public string country;
	public int goals;
	public int score;
}

[Serializable]
public class TimeAttackSummaryScoreData {
	public string region;
	public int score;
	public int followingRank;
	public int followingTotal;
	public int regionRank;
	public int regionTotal;
	public int globalRank;
	public int globalTotal;
}

[Serializable]
public class UserData {
	/// <summary>
	/// Unlike the other records, playerId is a string here rather than an int.
	/// </summary>
	public string playerId;
	public string displayName;
	public string onlineProfile;	// "" if not set
	public string country;
	public string avatar;
	public FanTeam fanTeam;
	public bool following;
	/// <summary>
	/// Nested per-match records holding goals, win flag and stars.
	/// </summary>
	public WorldDomScoreData[] worldDomScores;
	public int timeAttackLastScore;
	public int timeAttackBestScore;
	public string[] boots;
	/// <summary>
	/// Achievements are nested as AchievementData records.
	/// </summary>
	public AchievementData[] achievements;
}

[Serializable]
public class WorldDomScoreData
{
	public int playerId;
	public string displayName;
	public string onlineProfile;	// "" if not set
	public string country;
	public string id;
	public int index;
	public int playerGoals;
	public int opponentGoals;
	public bool won;
	public int stars;
}
