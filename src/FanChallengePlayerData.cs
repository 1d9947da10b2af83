/*
 * Plain data classes for a fan-challenge player: level, avatar and team, the current fixture, the
 * league with its table, points totals and owned merchandise, all grouped under one status object.
 * The only logic here splits a fractional level into a whole rank and a count of progress steps
 * out of six. The points class can also write its fields out as text for debugging.
 */
using UnityEngine;
using System.Text;


public class FanChallengePlayerData {

    /// <summary>
    /// Number of progress steps in one rank; parseLevel scales the fractional part of a level by
    /// this.
    /// </summary>
    private const int s_rankStepsTotal = 6;

    public float level;

    public int relegationLosses;

    public string avatar;

    public FanTeam fanTeam;

    // -------------------------------------------------------------------------
    public static void parseLevel(float levelIn, ref int rankLevelOut, ref int rankProgressOut) {
        // The whole part of the level is the rank, e.g. 3.5 gives rank 3.
        rankLevelOut = (int) Mathf.Floor(levelIn);
        if (rankLevelOut == 1) {
            // Rank 1 always reports a full bar of 6 steps, whatever its fraction.
            rankProgressOut = s_rankStepsTotal;
        }
        else {
            float levelProgress = levelIn - Mathf.Floor(levelIn);
            // The fraction is below 1, so this yields 0 to 5: 3.5 gives 0.5 * 6 = 3 steps, and
            // 3.99 gives 5.
            rankProgressOut = Mathf.FloorToInt(levelProgress * s_rankStepsTotal);
        }
    }
}

public class FanChallengePlayerFixtureData {

    public FanTeam playerTeam;

    public FanTeam opponentTeam;

    public int fixtureId;

    public int endTime;

    public int opponentTeamPoints;

    public int playerTeamPoints;
}

public class FanChallengePlayerLeagueData {

    public string name;

    public bool canBeRelegated;

    public FanChallengeLeagueTable table;
}

public class FanChallengePlayerPointsData {

    public float level;

    public int points;

    public int pointsForNextLevel;

    public int relegationLosses;

    public int pointsAllTime;

    public int pointsToday;

    public int pointsYesterday;

    // -------------------------------------------------------------------------
    public void DebugDescribe(StringBuilder sb) {
        sb.Append("PLAYER POINTS: ");
        sb.Append("\n level = " + level);
        sb.Append("\n points = " + points);
        sb.Append("\n pointsForNextLevel = " + pointsForNextLevel);
        sb.Append("\n relegationLosses = " + relegationLosses);
        sb.Append("\n pointsAllTime = " + pointsAllTime);
        sb.Append("\n pointsToday = " + pointsToday);
        sb.Append("\n pointsYesterday = " + pointsYesterday);
    }

    /// <summary>
    /// Builds the same text into a fresh builder and returns it.
    /// </summary>
    public string DebugDescribe() {
        StringBuilder sb = new StringBuilder();
        DebugDescribe(sb);
        return sb.ToString();
    }
}

public class FanChallengePlayerStatusData {

    public FanChallengePlayerData playerData;

    public FanChallengePlayerLeagueData leagueData;

    public FanChallengePlayerFixtureData fixtureData;

    public string[] merchandise;
}
