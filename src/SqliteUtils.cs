using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;

/// <summary>
/// Singleton that copies the bundled databases into persistent storage, refreshes them from the
/// server and keeps one open connection per database name until it is destroyed.
/// </summary>
public class SqliteUtils : MonoBehaviour
{
	public Action databaseLoadComplete;

	private List<string> databaseList;
	private int numLoadedDatabases;

	private Dictionary<string, SqliteConnection> storedConnections = new Dictionary<string, SqliteConnection>();
	/// <summary>
	/// Seconds between CoreData download attempts: 86400 is one day.
	/// </summary>
	private readonly uint dataUpdatePeriod = 86400;
	/// <summary>
	/// Seconds between strings download attempts: 604800 is seven days.
	/// </summary>
	private readonly uint stringsUpdatePeriod = 604800;
	private static SqliteUtils _instance;
	private static string language;
	private uint previousBuildNumber;
	private uint previousStringsUpdateTime;
	private uint previousDataUpdateTime;
	public uint previousVersion;
	private int downloadsPending;

	// simple helper for adding parameters to queries
	public static SqliteParameter newSqlParameter(object value)
	{
		return new SqliteParameter {Value = value};
	}

	//singleton
	public static SqliteUtils instance {
		get {
			if (_instance == null)
			{
				_instance = new GameObject("SqliteUtils").AddComponent<SqliteUtils>();
				DontDestroyOnLoad(_instance);
			}
			return _instance;
		}
	}

	/// <summary>
	/// Connections are cached by name, so a second call for the same database returns the same open
	/// connection and does not reopen the file.
	/// </summary>
	public SqliteConnection getConnection(string databaseName)
	{
		if(_instance.storedConnections.ContainsKey(databaseName))
			return _instance.storedConnections[databaseName];
		
		// Opening a name with no file on disk is expected to create an empty database, which is
		// how Progress.db first appears.
		string file = Application.persistentDataPath + "/Data/" + databaseName + ".db";		
		SqliteConnection connection = new SqliteConnection("URI=file:" + file);
		connection.Open();
		
		_instance.storedConnections[databaseName] = connection;
		return connection;
	}
	
	//initialise a database for each locale the user is switching
	//  eg "en-US", "en-GB", "th-TH"
	public void initialiseDatabases(string language)
	{
		if(!Directory.Exists(Application.persistentDataPath + "/Data"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/Data");
		}

		SqliteUtils.language = language;
		getOriginalSettings();
		// A newer build recopies both the language and CoreData databases from the bundle,
		// overwriting whatever was downloaded before.
		if (previousBuildNumber < AppConfig.buildNumber)
		{
			databaseList = new List<string>();
			numLoadedDatabases = 0;

			databaseList.Add(language);
			databaseList.Add("CoreData");

			for (int i = 0; i < databaseList.Count; i++)
			{
				StartCoroutine(copyDatabaseFromBundle(databaseList[i]));
			}

			// The stored times become the bundled files' build times, so the next download check
			// starts from the age of the bundled copy.
			previousDataUpdateTime = AppConfig.dataFileBuildTime;
			previousStringsUpdateTime = AppConfig.stringsFileBuildTime;
		}
		else if (!File.Exists(Application.persistentDataPath + "/Data/" + language + ".db"))
		{
			SqliteUtils.language = language;
			databaseList = new List<string>();
			numLoadedDatabases = 0;
			
			databaseList.Add(language);

			for (int i = 0; i < databaseList.Count; i++)
			{
				StartCoroutine(copyDatabaseFromBundle(databaseList[i]));
			}

			previousStringsUpdateTime = AppConfig.stringsFileBuildTime;
		}
		else
		{
			// Everything is already on disk, so go straight to the download check.
			databaseFilesCopied();
		}
	}

	/// <summary>
	/// Reads the previous build, data time, strings time and version from Progress.db; each stays 0
	/// when the file or its row is missing, which counts as a fresh install.
	/// </summary>
	void getOriginalSettings()
	{
		previousBuildNumber = 0;
		previousDataUpdateTime = 0;
		previousStringsUpdateTime = 0;
		previousVersion = 0;

		//  we need to make sure the version is updated from the progress
		//  if its an old version
		string file = Application.persistentDataPath + "/Data/" + "Progress.db";

		if(File.Exists(file))
		{
			SqliteConnection connection = new SqliteConnection("URI=file:" + file);
			connection.Open();

			SqliteCommand command = connection.CreateCommand();
			command.CommandText = "SELECT value FROM settings WHERE id=?";
			SqliteParameter paramId = new SqliteParameter();
			command.Parameters.Add(paramId);

			SqliteDataReader reader;				

			//get build number
			paramId.Value = SettingsIds.buildNumber;
			reader = command.ExecuteReader();
			if(reader.Read())
			{
				previousBuildNumber = uint.Parse(reader.GetString(0));
			}
			reader.Close();

			//get data build time
			paramId.Value = SettingsIds.dataFileBuildTime;
			reader = command.ExecuteReader();
			if(reader.Read())
			{
				previousDataUpdateTime = uint.Parse(reader.GetString(0));
			}
			reader.Close();

			//get strings build time
			paramId.Value = SettingsIds.stringsFileBuildTime + language;
			reader = command.ExecuteReader();
			if(reader.Read())
			{
				previousStringsUpdateTime = uint.Parse(reader.GetString(0));
			}
			reader.Close();

			//get data version
			paramId.Value = SettingsIds.version;
			reader = command.ExecuteReader();
			if(reader.Read())
			{
				// Only the first character of the stored version is kept, so "1.3.6" gives 1 and a
				// version of 10 or more would also read as 1.
				previousVersion = uint.Parse(reader.GetString(0).Substring(0,1));
			}
			reader.Close();

			command.Dispose();
			connection.Close();
		}
	}
	
	/// <summary>
	/// Deletes any existing copy before reading the bundled file, since streaming assets are read
	/// through WWW and written out as plain bytes.
	/// </summary>
	private IEnumerator copyDatabaseFromBundle(string databaseName)
	{		
		string dataBasePath = Application.persistentDataPath + "/Data/" + databaseName + ".db";
		
		if(File.Exists(dataBasePath))
			File.Delete(dataBasePath);
		
		WWW wwwFile = new WWW(StickUtil.streamingAssetsPath + "/Data/" + databaseName + ".db");
		yield return wwwFile;
		
		File.WriteAllBytes(dataBasePath, wwwFile.bytes);
		numLoadedDatabases ++;

		// The download step starts only after every listed database has been copied.
		if(numLoadedDatabases == databaseList.Count)
		{
			databaseFilesCopied();
		}
	}

	//--------------------------------------
	// database file downloads
	//--------------------------------------

	void databaseFilesCopied()
	{
		// The counter is reused to count the two download coroutines started below.
		numLoadedDatabases = 0;
		StartCoroutine(downloadDbIfNewer("CoreData", false));
		StartCoroutine(downloadDbIfNewer(language, true));
	}

	private IEnumerator downloadDbIfNewer(string filename, bool isLanguage) 
	{
		// Example: data last updated at 1000000 may be fetched again after 1086400, and strings
		// after 1604800.
		uint now = StickUtil.getUnixEpochNow();
		uint updateTime = isLanguage ? previousStringsUpdateTime : previousDataUpdateTime;
		uint waitPeriod = isLanguage ? stringsUpdatePeriod : dataUpdatePeriod;

		// only update once per period
		if (now > updateTime + waitPeriod)
		{
			string dataBasePath = Application.persistentDataPath + "/Data/" + filename + ".db";

			// add if modified since header as last time this file was modified
			var headers = new Dictionary<string, string>();
			// The server can reply 304 with no body when nothing has changed, which leaves
			// bytesDownloaded at 0 and keeps the current file.
			headers.Add("If-Modified-Since", StickUtil.httpDate(updateTime));

			// create url
			string url = "https://static.gamedata.example/db/football/" + filename + ".db";

			WWW wwwFile = new WWW(url, null, headers);
			yield return wwwFile;

			// A failed or empty download leaves the existing database in place.
			if (string.IsNullOrEmpty(wwwFile.error) && wwwFile.bytesDownloaded > 0)
			{
				//  we need to check we don't overwrite the existing file at this point,
				//    we can move this in a second we validate it
				//  we won't use the same extension incase its compressed
				if(File.Exists(dataBasePath + ".temp")) File.Delete(dataBasePath + ".temp");
				File.WriteAllBytes(dataBasePath + ".temp", wwwFile.bytes);

				//  check its valid
				bool isValid = true;
				SqliteConnection connection = null;
				try
				{
					connection = new SqliteConnection("URI=file:" + dataBasePath + ".temp");
					connection.Open();

					SqliteCommand command = connection.CreateCommand();
					command.CommandText = "PRAGMA integrity_check";

					// Opening and checking a separate .temp file keeps a corrupt download from
					// ever replacing the working database.
					string result = command.ExecuteScalar().ToString();
					if(result != "ok")
					{
						isValid = false;
					}

					command.Dispose();
					connection.Close();
					connection.Dispose();
				}
				catch
				{
					isValid = false;

					if(connection != null)
						connection.Dispose();
				}

				if(isValid)
				{
					//  if valid move the temp file across
					if(File.Exists(dataBasePath))
						File.Delete(dataBasePath);
					File.Move(dataBasePath + ".temp", dataBasePath);

					//  update time so we know to get a new file later
					if (isLanguage)
					{
						// Stamped 60 seconds early so a file published close to the download time
						// is still newer than the If-Modified-Since date on the next check.
						previousStringsUpdateTime = StickUtil.getUnixEpochNow() - 60;
					}
					else
					{
						previousDataUpdateTime = StickUtil.getUnixEpochNow() - 60;
					}
				}
				else
				{
					//  delete the temp file
					File.Delete(dataBasePath + ".temp");
				}
			}
		}

		// finished downloading the file
		numLoadedDatabases ++;
		// Two because databaseFilesCopied always starts exactly two downloads.
		if (numLoadedDatabases == 2) {
			onOpenConnections();
		}
    }

	//--- Open database connections ------------

	private void onOpenConnections()
	{
		// make the database connections
		instance.getConnection(language);
		instance.getConnection("CoreData");
		instance.getConnection("Progress");

		// creating the progress database
		prepareProgressTable();

		//--- Need to undo the updates made in Update V1.3.6 ---

		if(instance.previousVersion == 1 && instance.previousBuildNumber <= 319)
		{
			SettingsStore.undoMultipleUpdateFrom1To2();
		}

		//--- Do update migrations (separate from build number updates) ---
		
		if(instance.previousVersion == 1)
		{
			PurchaseStore.updateFrom1To2();
			SettingsStore.updateFrom1To2();
			RetryingPostManager.updateFrom1To2();
		}

		// call if complete
		if(databaseLoadComplete != null)
			databaseLoadComplete();
	}

	//--------------------------------------
	// Progress manipulation
	//--------------------------------------

	private void prepareProgressTable()
	{
		// Each step only creates a table if it is missing and adds default rows with INSERT OR
		// IGNORE, so existing progress is never overwritten.
		createSettingsTable();
		createWorldDomTable();
		createTimeAttackTable();
		createPurchaseTable();
		createUnlockablesTable();
		createPendingPostsTable();
	}
	
	//create settings table and populate with dummy default values if these in dictionary
	private void createSettingsTable()
	{
		var connection = instance.getConnection("Progress");		
		
		//create table
		var createTable = connection.CreateCommand();
		createTable.CommandText = "CREATE TABLE IF NOT EXISTS settings (id TEXT PRIMARY KEY, value TEXT )";
		createTable.ExecuteNonQuery();
		createTable.Dispose();
		
		//insert default settings if setting doesnt exist yet
		var insertCommand = connection.CreateCommand();
		insertCommand.CommandText = "INSERT OR IGNORE INTO settings ( id, value ) VALUES ( ?, ? )";
		var paramId = new SqliteParameter();
		var paramValue = new SqliteParameter();
		insertCommand.Parameters.Add(paramId);
		insertCommand.Parameters.Add(paramValue);
		
		foreach(KeyValuePair<string,string> setting in SettingsIds.defaults)
		{
			paramId.Value = setting.Key;
			// Encrypted defaults are encrypted with their id in front of the value.
			if(SettingsIds.encrypted.Contains(setting.Key))
			{
				paramValue.Value = EncryptionHelper.EncryptString(setting.Key + setting.Value);
			}
			else
			{
				paramValue.Value = setting.Value;
			}

			insertCommand.ExecuteNonQuery();
		}
		insertCommand.Dispose();

		//--- Update values ---

		//used to force a copy from the streaming assets even if version is older on device
		var updateCommand = connection.CreateCommand();
		updateCommand.CommandText = "REPLACE INTO settings ( id, value ) VALUES ( ?, ? )";
		paramId = new SqliteParameter();
		paramValue = new SqliteParameter();
		updateCommand.Parameters.Add(paramId);
		updateCommand.Parameters.Add(paramValue);

		paramId.Value = SettingsIds.version;
		paramValue.Value = AppConfig.version;
		updateCommand.ExecuteNonQuery();
		
		paramId.Value = SettingsIds.buildNumber;
		paramValue.Value = AppConfig.buildNumber;
		updateCommand.ExecuteNonQuery();

		paramId.Value = SettingsIds.dataFileBuildTime;
		paramValue.Value = previousDataUpdateTime;
		updateCommand.ExecuteNonQuery();

		paramId.Value = SettingsIds.stringsFileBuildTime + language;
		paramValue.Value = previousStringsUpdateTime;
		updateCommand.ExecuteNonQuery();
		updateCommand.Dispose();
	}

	//create purchases table and populate with dummy default values if these in dictionary
	private void createPurchaseTable()
	{
		var connection = instance.getConnection("Progress");		
		
		//create table
		var createTable = connection.CreateCommand();
		createTable.CommandText = "CREATE TABLE IF NOT EXISTS purchases (id TEXT PRIMARY KEY, value TEXT )";
		createTable.ExecuteNonQuery();
		createTable.Dispose();
		
		//insert default settings if setting doesnt exist yet
		var insertCommand = connection.CreateCommand();
		insertCommand.CommandText = "INSERT OR IGNORE INTO purchases ( id, value ) VALUES ( ?, ? )";
		var paramId = new SqliteParameter();
		var paramValue = new SqliteParameter();
		insertCommand.Parameters.Add(paramId);
		insertCommand.Parameters.Add(paramValue);
		
		foreach(KeyValuePair<string,string> setting in PurchaseIds.defaults)
		{
			paramId.Value = setting.Key;
			paramValue.Value = setting.Value;
			insertCommand.ExecuteNonQuery();
		}
		insertCommand.Dispose();
	}
	
	//create worldDom table
	private void createWorldDomTable()
	{
		var connection = instance.getConnection("Progress");	
		
		//create table
		var createTable = connection.CreateCommand();
		createTable.CommandText = "CREATE TABLE IF NOT EXISTS worldDom (matchId TEXT PRIMARY KEY,playerGoals INTEGER, opponentGoals INTEGER, won INTEGER, stars INTEGER )";
		createTable.ExecuteNonQuery();
		createTable.Dispose();
	}

	//create timeAttack table
	private void createTimeAttackTable()
	{
		var connection = instance.getConnection("Progress");	
		
		//create table
		var createTable = connection.CreateCommand();
		createTable.CommandText = "CREATE TABLE IF NOT EXISTS timeAttack (id TEXT PRIMARY KEY,goals INTEGER, score INTEGER )";
		createTable.ExecuteNonQuery();
		createTable.Dispose();
	}

	//create pendingPosts table
	private void createPendingPostsTable()
	{
		var connection = instance.getConnection("Progress");
		
		//create table
		var createTable = connection.CreateCommand();
		createTable.CommandText = "CREATE TABLE IF NOT EXISTS pendingPosts (id INTEGER PRIMARY KEY, timestamp INTEGER, url TEXT, body TEXT )";
		createTable.ExecuteNonQuery();
		createTable.Dispose();
	}

	//create unlockables table and populate with default values for each unlockable id
	private void createUnlockablesTable()
	{
		var connection = instance.getConnection("Progress");	
		
		//create table
		var createTable = connection.CreateCommand();
		createTable.CommandText = "CREATE TABLE IF NOT EXISTS unlockables (id TEXT PRIMARY KEY,unlocked FLOAT )";
		createTable.ExecuteNonQuery();
		createTable.Dispose();
		
		//insert default settings if setting doesnt exist yet
		var insertCommand = connection.CreateCommand();
		insertCommand.CommandText = "INSERT OR IGNORE INTO unlockables ( id, unlocked ) VALUES ( ?, ? )";
		var paramId = new SqliteParameter();
		var paramValue = new SqliteParameter();
		insertCommand.Parameters.Add(paramId);
		insertCommand.Parameters.Add(paramValue);
		
		foreach(string item in UnlockableIds.ids)
		{
			paramId.Value = item;
			paramValue.Value = 0;
			insertCommand.ExecuteNonQuery();
		}
		insertCommand.Dispose();
	}

	/// <summary>
	/// Closes every cached connection so the database files are released when the singleton goes
	/// away.
	/// </summary>
	void OnDestroy()
	{
		foreach(KeyValuePair<string, SqliteConnection> storedConnection in storedConnections)
		{
			storedConnection.Value.Close();
            storedConnection.Value.Dispose();
		}
	}
}
