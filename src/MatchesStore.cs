using Mono.Data.Sqlite;
using System.Linq;
using System.Collections.Generic;

public class MatchesStore {
	private static SqliteConnection _connection;

    public static MatchData[] retrieveAllMatches() {
		// If the player's country has a visible fixture, every opponent is shifted one place later
		// until that country's own fixture is reached.
		string playersTeam = SettingsStore.retrieveSetting<string>(SettingsIds.country);
		bool insertPlayersTeamAsFirstFixture = isWorldDomTeam( playersTeam );

        var connection = SqliteUtils.instance.getConnection("CoreData");
        var command = connection.CreateCommand();
		command.CommandText = "SELECT id, teamId, minGoals, maxGoals, firstHalfFormationId, firstHalfCameraId, secondHalfFormationId, secondHalfCameraId, firstHalfGKSideSpeed, firstHalfGKSpeed, firstHalfGKDiveSpeed, secondHalfGKSideSpeed, secondHalfGKSpeed, secondHalfGKDiveSpeed FROM matches ORDER BY id";
        var reader = command.ExecuteReader();

		int movingIndex = 1;

		List<MatchData> details = new List<MatchData>();

		// This is the opponent used for the first fixture when shifting, unless a worldDom00 row
		// supplies another one first.
		string overriddenOpponentTeam = "Scotland";

        while (reader.Read()) {
			string nextTeamId = reader.GetString(0);

			//worldDom00 is a hidden fixture; its team only becomes the opponent of the next fixture
			if (nextTeamId == "worldDom00") {
				overriddenOpponentTeam = reader.GetString(1);
				continue;
			}

            var nextData = new MatchData();
			nextData.worldDomIndex = movingIndex;
            nextData.matchId = reader.GetString(0);

			//to ensure the game is played between the user and the correct fixture, rebuild the name here
			if (insertPlayersTeamAsFirstFixture) {
				nextData.teamId = overriddenOpponentTeam;

				//only want this to happen up to the player's own team
				overriddenOpponentTeam = reader.GetString(1);
				// Once the player's team has been held back, the rows that follow keep their own
				// teams.
				if (overriddenOpponentTeam == playersTeam) {
					insertPlayersTeamAsFirstFixture = false;
				}
			}
			else {
				nextData.teamId = reader.GetString(1);
			}

            nextData.minGoals = reader.GetInt32(2);
            nextData.maxGoals = reader.GetInt32(3);
            nextData.firstHalfFormationId = reader.GetString(4);
            nextData.firstHalfCameraId = reader.GetString(5);
            nextData.secondHalfFormationId = reader.GetString(6);
            nextData.secondHalfCameraId = reader.GetString(7);

            nextData.firstHalfGKSideSpeed = reader.GetFloat(8);
            nextData.firstHalfGKSpeed = reader.GetFloat(9);
            nextData.firstHalfGKDiveLength = reader.GetFloat(10);

            nextData.secondHalfGKSideSpeed = reader.GetFloat(11);
            nextData.secondHalfGKSpeed = reader.GetFloat(12);
            nextData.secondHalfGKDiveLength = reader.GetFloat(13);

			movingIndex++;

            details.Add(nextData);
        }
        reader.Close();
        command.Dispose();

        return details.ToArray();
    }

	//returns true if the team has a fixture other than the hidden worldDom00 one
	public static bool isWorldDomTeam(string teamId) {
		var connection = SqliteUtils.instance.getConnection("CoreData");
		var command = connection.CreateCommand();
		command.CommandText = "SELECT id FROM matches WHERE teamId=?";
		command.Parameters.Add(SqliteUtils.newSqlParameter(teamId));
		var reader = command.ExecuteReader();

		bool result = reader.Read() && reader.GetString(0) != "worldDom00"; //if its not the last match then its a worldDom team

		reader.Close();
		command.Dispose();

		return result;
	}
}
