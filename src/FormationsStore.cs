/*
 * Builds a FormationData from two CoreData lookups: all player positions for a formation id, then
 * a camera row for a camera id. Coordinates are stored as comma-separated text and parsed with the
 * invariant culture. Camera rotation text holds Euler angles in degrees. If the camera id matches
 * no row, the result keeps its default values, and its positions stay null even when player
 * positions were found.
 */
using Mono.Data.Sqlite;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class FormationsStore {
    public static FormationData retrieveFormationAndCameraById(string formationId, string cameraId) {
        var connection = SqliteUtils.instance.getConnection("CoreData");

        SqliteCommand command = null;
        SqliteDataReader reader = null;

        var details = new FormationData();

        // The finally releases the open reader and command when parsing a row throws.
        try {
        command = connection.CreateCommand();
        command.CommandText = "SELECT playerPosition FROM formations WHERE formationId = ?";
        command.Parameters.Add(SqliteUtils.newSqlParameter(formationId));
        reader = command.ExecuteReader();
        var positions = new List<Vector3>();
        // The query has no ORDER BY, so rows come in the database's own order; each row adds one
        // player.
        while (reader.Read()) {
            positions.Add(parsePosition(reader.GetString(0)));
        }
        reader.Close();
        command.Dispose();

        command = connection.CreateCommand();
        command.CommandText = "SELECT position, rotation, gkPosition FROM cameras WHERE cameraId = ?";
        command.Parameters.Add(SqliteUtils.newSqlParameter(cameraId));
        reader = command.ExecuteReader();
        // Only the first matching camera row is read.
        if (reader.Read()) {
            details.positions = positions.ToArray();
            details.cameraPosition = parsePosition(reader.GetString(0));
            details.cameraRotation = parseRotation(reader.GetString(1));
            details.goalkeeperPosition = parsePosition(reader.GetString(2));
       }
        reader.Close();

        command.Dispose();
        } finally {
            // On the normal path the reader and command were already closed above, so these calls
            // run on them a second time.
            if (reader != null) reader.Close();
            if (command != null) command.Dispose();
        }
        return details;
    }

    /// <summary>
    /// Expects "x,y,z" text with dots for decimals, whatever the device's number format. Extra
    /// parts are ignored, and fewer than three parts throw.
    /// </summary>
    private static Vector3 parsePosition(string playerPosition) {
        var positionParts = playerPosition.Split(',');
        float x = float.Parse(positionParts[0], CultureInfo.InvariantCulture);
        float y = float.Parse(positionParts[1], CultureInfo.InvariantCulture);
        float z = float.Parse(positionParts[2], CultureInfo.InvariantCulture);
        return new Vector3(x,y,z);
    }

    /// <summary>
    /// Reads three comma-separated Euler angles in degrees, e.g. "10,180,0", under the same format
    /// rules as parsePosition.
    /// </summary>
    private static Quaternion parseRotation(string cameraRotation) {
        var rotationParts = cameraRotation.Split(',');
        float x = float.Parse(rotationParts[0], CultureInfo.InvariantCulture);
        float y = float.Parse(rotationParts[1], CultureInfo.InvariantCulture);
        float z = float.Parse(rotationParts[2], CultureInfo.InvariantCulture);
        // Starts from a zero quaternion; setting eulerAngles overwrites all four components.
        return new Quaternion{eulerAngles = new Vector3(x, y, z)};
    }
}
