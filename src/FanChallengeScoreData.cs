/*
 * Plain score entry for a country: goals, table position and its change.
 */
using UnityEngine;

public class FanChallengeScoreData {

    public string country;

    public int goals;

    public int position;

    public int change;
}
