/*
 * Describes one fan-challenge scenario: the fan rank it belongs to, its id, formation and camera
 * ids for each half, and goalkeeper movement values. The -1 defaults mark a scenario that has not
 * been loaded. isInitialised checks both rank and id, and randomiseGKSettings refuses to run until
 * both are set. Once they are set, it draws three separate dive lengths from a range that rises
 * and narrows as the rank number falls. The speed fields keep their defaults of 3, and
 * DebugDescribe writes the per-half values as text.
 */
using Mono.Data.Sqlite;
using System;
using System.Linq;
using System.Text;
using UnityEngine;


public class FanChallengeScenarioData {
	/// <summary>
	/// -1 means not yet loaded; isInitialised tests this together with scenarioId.
	/// </summary>
	public int fanRank = -1;
	public int scenarioId = -1;

	public string firstHalfFormationId = null;
	public string firstHalfCameraId = null;
	public string secondHalfFormationId = null;
	public string secondHalfCameraId = null;

	/// <summary>
	/// randomiseGKSettings rerolls only the dive lengths; the side speeds and speeds keep these
	/// defaults.
	/// </summary>
	public float gkSideSpeed = 3f;
	public float gkSpeed = 3f;
	public float gkDiveLength = 0.5f;

	public float firstHalfGKSideSpeed = 3f;
	public float firstHalfGKSpeed = 3f;
	public float firstHalfGKDiveLength = 0.5f;

	public float secondHalfGKSideSpeed = 3f;
	public float secondHalfGKSpeed = 3f;
	public float secondHalfGKDiveLength = 0.5f;

    // -------------------------------------------------------------------------
    public void DebugDescribe(StringBuilder sb) {
        sb.Append("FC Scenario # " + scenarioId + ", for rank = " + fanRank);
        sb.Append("\n First half:");
        sb.Append("\n     formation = " + firstHalfFormationId);
        sb.Append("\n     camera = " + firstHalfCameraId);
        sb.Append("\n     GKspeed, sidespeed, divelength = " + firstHalfGKSpeed + ", " + firstHalfGKSideSpeed + ", " + firstHalfGKDiveLength);
        sb.Append("\n Second half:");
        sb.Append("\n     formation = " + secondHalfFormationId);
        sb.Append("\n     camera = " + secondHalfCameraId);
        sb.Append("\n     GKspeed, sidespeed, divelength = " + secondHalfGKSpeed + ", " + secondHalfGKSideSpeed + ", " + secondHalfGKDiveLength);
    }

    public string DebugDescribe() {
        StringBuilder sb = new StringBuilder();
        DebugDescribe(sb);
        return sb.ToString();
    }

    // -------------------------------------------------------------------------
    public bool isInitialised() {
        return (fanRank != -1 && scenarioId != -1);
    }

    /// <summary>
    /// Draws a dive length between a per-rank min and max, and lower rank numbers get higher
    /// ranges: rank 10 gives 0.3 to 0.5, and rank 1 gives 0.9 to 1. Any rank outside 1 to 10 falls
    /// back to 0.3 to 0.9.
    /// </summary>
    private float getGKDiveLengthForRank(int rank) {
        float min = 0.3f;
        float max = 0.9f;

        switch (rank) {
            case 10:
                min = 0.3f;
                max = 0.5f;
                break;
            case 9:
                min = 0.4f;
                max = 0.65f;
                break;
            case 8:
                min = 0.5f;
                max = 0.7f;
                break;
            case 7:
                min = 0.55f;
                max = 0.75f;
                break;
            case 6:
                min = 0.6f;
                max = 0.8f;
                break;
            case 5:
                min = 0.65f;
                max = 0.85f;
                break;
            case 4:
                min = 0.7f;
                max = 0.85f;
                break;
            case 3:
                min = 0.75f;
                max = 0.9f;
                break;
            case 2:
                min = 0.8f;
                max = 0.95f;
                break;
            case 1:
                min = 0.9f;
                max = 1f;
                break;
        }

        // Unity's float Random.Range includes both ends, so a rank-1 keeper can reach exactly 1.
        return UnityEngine.Random.Range(min, max);
    }

    public void randomiseGKSettings() {
        if (isInitialised()) {
            // Each field gets its own draw, so the three dive lengths of one scenario usually
            // differ.
            gkDiveLength = getGKDiveLengthForRank(fanRank);
            firstHalfGKDiveLength = getGKDiveLengthForRank(fanRank);
            secondHalfGKDiveLength = getGKDiveLengthForRank(fanRank);
        }
        else {
            // Rank and id must both be set first, because the rank chooses the range.
            Debug.LogError("Attempt to randomise an uninitialised fcScenario");
        }
    }

}
