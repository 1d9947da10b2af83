/*
 * Queues POST requests in the pendingPosts table with url and body encrypted, then sends them one
 * at a time, oldest timestamp first. The static id holds the row in flight, and 0 means idle;
 * sendPendingPosts starts only when idle. Each success or rejection deletes the row and chains
 * straight to the next one, so the queue drains until it is empty or a network failure resets id
 * and leaves the row for a later call. updateFrom1To2 rebuilds the table with an integer key and
 * encrypts the rows it carries over.
 */
using UnityEngine;
using Mono.Data.Sqlite;
using System.Json;

public class RetryingPostManager
{

	/// <summary>
	/// Row id of the post being sent; 0 when no send is running.
	/// </summary>
	private static int id = 0;

	public static void storePendingPost( string url, JsonObject json )
	{
		Debug.Log("storePendingPost : " + json.ToString());
		string jsonCrypted = EncryptionHelper.EncryptString(json.ToString());
		string urlCrypted = EncryptionHelper.EncryptString(url);
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "INSERT INTO pendingPosts ( timestamp, url, body ) VALUES ( ?, ?, ? )";
		// The current Unix epoch time, which sets the send order.
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(StickUtil.getUnixEpochNow()));
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(urlCrypted));
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(jsonCrypted));
		
		cmd.ExecuteNonQuery();
		
		cmd.Dispose();
	}
	
	public static void sendPendingPosts()
	{
		// send next or current (if crashed inbetween)
		if (id == 0) {
			sendNextPost();
		}
	}

	/// <summary>
	/// Kept so the handlers can unsubscribe from it once the request ends.
	/// </summary>
	private static JsonRequest request;

	/// <summary>
	/// Does nothing while no player id is stored. Reads at most one row, and sets id before
	/// sending, so a repeated sendPendingPosts call does not start a second send.
	/// </summary>
	private static void sendNextPost()
	{
		int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
		
		if (playerId == 0) {
			return;
		}
		
		SqliteCommand cmd = null;
		SqliteDataReader reader = null;
		try {
			SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
			cmd = connection.CreateCommand();
			
			cmd.CommandText = "SELECT id, url, body FROM pendingPosts ORDER BY timestamp ASC LIMIT 1";
			
			reader = cmd.ExecuteReader();
			
			if (reader.Read()) {
				id = reader.GetInt32(0);
				string urlCrypted = reader.GetString(1).Replace("{playerId}",playerId.ToString());
				string url = EncryptionHelper.DecryptString(urlCrypted);
				string bodyCrypted = reader.GetString(2).Replace("{playerId}",playerId.ToString());
				string body = EncryptionHelper.DecryptString(bodyCrypted);
				JsonValue json = JsonValue.Parse(body);
				request = new JsonRequest();
				request.complete += postSucceeded;
				request.failed += postFailed;
				request.postRequest( url, json);
			}
			
			reader.Close();
			cmd.Dispose();
		} catch {
			if (reader != null) reader.Close();
			if (cmd != null) cmd.Dispose();
			// A row that cannot be read or sent is dropped, as a rejected post is, so it cannot
			// block the queue.
			if (id != 0) deletePostSent();
		}
	}

	private static void deletePostSent()
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "DELETE FROM pendingPosts WHERE id=?";
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(id));
		
		cmd.ExecuteNonQuery();
		
		cmd.Dispose();
		
		id = 0;
		sendNextPost();
	}

	/// <summary>
	/// Unhooks both handlers, then deletes the row, which starts the next post.
	/// </summary>
	private static void postSucceeded( JsonValue json )
	{
		request.complete -= postSucceeded;
		request.failed -= postFailed;
		request = null;
		deletePostSent();
	}
	
	private static void postFailed( string error )
	{
		request.complete -= postSucceeded;
		request.failed -= postFailed;
		request = null;
		// Only this exact message keeps the row, with id reset to 0 so a later sendPendingPosts
		// retries it. Any other error drops the post and moves on.
		if (error != "Check your internet connection") {
			deletePostSent();
		} else {
			id = 0;
		}
	}

	/// <summary>
	/// The first DROP clears a table left over from an interrupted run, and the rename must come
	/// before the CREATE because both use the name pendingPosts. Rows are copied in timestamp order
	/// with url and body encrypted, and then the old table is dropped.
	/// </summary>
	public static void updateFrom1To2()
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd;
		cmd = connection.CreateCommand();
		cmd.CommandText = "DROP TABLE IF EXISTS pendingPostsOld";
		cmd.ExecuteNonQuery();
		cmd.Dispose();

		cmd = connection.CreateCommand();
		cmd.CommandText = "ALTER TABLE pendingPosts RENAME TO pendingPostsOld";
		cmd.ExecuteNonQuery();
		cmd.Dispose();

		cmd = connection.CreateCommand();
		cmd.CommandText = "CREATE TABLE pendingPosts (id INTEGER PRIMARY KEY, timestamp INTEGER, url TEXT, body TEXT )";
		cmd.ExecuteNonQuery();
		cmd.Dispose();

		SqliteCommand insertCommand = connection.CreateCommand();
		insertCommand.CommandText = "INSERT INTO pendingPosts (timestamp, url, body) VALUES (?,?,?)";
		SqliteParameter timestamp = new SqliteParameter();
		insertCommand.Parameters.Add(timestamp);
		SqliteParameter url = new SqliteParameter();
		insertCommand.Parameters.Add(url);
		SqliteParameter body = new SqliteParameter();
		insertCommand.Parameters.Add(body);
       
		cmd = connection.CreateCommand();
		cmd.CommandText = "SELECT timestamp, url, body FROM pendingPostsOld ORDER BY timestamp";
		SqliteDataReader reader = cmd.ExecuteReader();

		while (reader.Read()) {
			timestamp.Value = reader.GetInt32(0);
			url.Value = EncryptionHelper.EncryptString(reader.GetString(1));
			body.Value = EncryptionHelper.EncryptString(reader.GetString(2));
			insertCommand.ExecuteNonQuery();
		}
		
        reader.Close();
        cmd.Dispose();

       insertCommand.Dispose();

		cmd = connection.CreateCommand();
		cmd.CommandText = "DROP TABLE IF EXISTS pendingPostsOld";
		cmd.ExecuteNonQuery();
		cmd.Dispose();
	}
}
