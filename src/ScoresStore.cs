/*
 * Supplies score lists: each method builds and returns exactly ten entries with fixed values,
 * without reading the database.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Json;

/// <summary>
/// One row of a score list: a position, a team and its points.
/// </summary>
public class ScoreData
{
    public int rank;
    public string teamId;
    public int score;
}

public class ScoresStore
{
	
	private static SqliteConnection _connection;

	/// <summary>
	/// rank runs from 0 to 9, and every entry has the same team and score.
	/// </summary>
	public static ScoreData[] retrieveFanChallengeScores() {
		List<ScoreData> scores = new List<ScoreData>();

		for (int i =0; i < 10; i++){
			ScoreData score = new ScoreData();
			score.rank = i;
			score.teamId = "Brazil";
			score.score = 123123123;
			scores.Add(score);
		}

		return scores.ToArray();
	}

	/// <summary>
	/// Ten entries, each 9-5 with 3 stars; id and index are not set.
	/// </summary>
	public static WorldDomScoreData[] retrieveWorldDomScores() {
		List<WorldDomScoreData> scores = new List<WorldDomScoreData>();
		
		for (int i =0; i < 10; i++){
			WorldDomScoreData score = new WorldDomScoreData();
			score.playerGoals = 9;
			score.opponentGoals = 5;
			score.stars = 3;
			scores.Add(score);
		}
		
		return scores.ToArray();
	}
}
