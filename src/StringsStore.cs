/*
 * Looks up localized text by id in the strings table of the database named by the static language
 * field.
 */
using System.Text;
using Mono.Data.Sqlite;

public class StringsStore {
	public static string language;
	private static SqliteConnection _connection;
	
	// retrieve specific string with locales baked in
	public static string retrieve(string id) 
	{
		// language must be set before the first call; it names the database file fetched from
		// SqliteUtils.getConnection's cache.
		var command = SqliteUtils.instance.getConnection(language).CreateCommand();
		command.CommandText = "SELECT value FROM strings WHERE id=?";
		command.Parameters.Add(SqliteUtils.newSqlParameter(id));
		var reader = command.ExecuteReader();
		// An unknown id returns an empty string rather than null.
		string stringValue = string.Empty;

		if(reader.Read())
		{
			stringValue = reader.GetString(0);
		}

		reader.Close();
		command.Dispose();

		return stringValue;
	}
}
