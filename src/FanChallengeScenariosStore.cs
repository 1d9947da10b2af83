/*
 * Loads every row of the fcScenarios table from the CoreData connection into scenario objects
 * keyed by scenario id. Rows are read in id order, and each scenario's goalkeeper dive lengths are
 * randomised as it is read.
 */
using Mono.Data.Sqlite;
using UnityEngine;
using System.Collections.Generic;


public class FanChallengeScenariosStore {
	private static SqliteConnection _connection;

    // -------------------------------------------------------------
    public static Dictionary<int, FanChallengeScenarioData> retrieveAllScenarios() {
        Debug.LogWarning("retriveAllScenarios");

        var connection = SqliteUtils.instance.getConnection("CoreData");
        var command = connection.CreateCommand();
        command.CommandText = "SELECT id, fanRank, scenarioId, formationId1, cameraId1, formationId2, cameraId2 FROM fcScenarios ORDER BY id";

        var reader = command.ExecuteReader();

		//dictionary holds <scenarioId, data>
		Dictionary<int, FanChallengeScenarioData> detailsList = new Dictionary<int, FanChallengeScenarioData>();

		int movingIndex = 1;

        while (reader.Read()) {
			FanChallengeScenarioData nextData = new FanChallengeScenarioData();

			// The row id is read but discarded; the dictionary key comes from scenarioId.
			reader.GetInt32(0);
            nextData.fanRank = reader.GetInt32(1);
            nextData.scenarioId = reader.GetInt32(2);
            nextData.firstHalfFormationId = reader.GetString(3);
            nextData.firstHalfCameraId = reader.GetString(4);
            nextData.secondHalfFormationId = reader.GetString(5);
            nextData.secondHalfCameraId = reader.GetString(6);

			// Rank and scenario id were filled just above, so the initialisation check inside
			// passes unless the row itself held -1.
			nextData.randomiseGKSettings();

			movingIndex++;

            // Add throws on a repeated scenarioId, so two rows that share one abort the load.
            detailsList.Add(nextData.scenarioId, nextData);
        }
        reader.Close();
        command.Dispose();

        return detailsList;
    }
}
