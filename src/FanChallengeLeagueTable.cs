/*
 * Plain data for a league table: an array of teams with current and previous positions, names,
 * wins and ids.
 */
using UnityEngine;

public class FanChallengeLeagueTable {

    public FanChallengeLeagueTableTeam[] teams;
}

public class FanChallengeLeagueTableTeam {

    public int position;

    public int previousPosition;

    public string name;

    public string shortName;

    public int wins;

    public int id;

}
