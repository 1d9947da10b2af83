using System;
using System.Globalization;
using Mono.Data.Sqlite;

/// <summary>
/// The player's settings, kept in the settings (id, value) table of Progress.db under the ids in
/// SettingsIds. Ids in SettingsIds.encrypted hold EncryptionHelper.EncryptString(id + value), as
/// SqliteUtils writes their defaults. Bools are stored as "1" and "0". A missing setting reads as
/// null, 0 or false.
/// </summary>
public class SettingsStore
{
	/// <summary>
	/// The fan team's ids; the opponent's are the same with "O" after them.
	/// </summary>
	private static readonly string[] fanTeamIds = {
		SettingsIds.fcTeamId, SettingsIds.fcName, SettingsIds.fcShortName, SettingsIds.fcShirtPattern,
		SettingsIds.fcShirtColour1, SettingsIds.fcShirtColour2, SettingsIds.fcShortsColour, SettingsIds.fcHairColour,
		SettingsIds.fcSocksColour, SettingsIds.fcSkinColour, SettingsIds.fcPrimaryColour, SettingsIds.fcSecondaryColour
	};

	public static T retrieveSetting<T>(string id)
	{
		string value = readValue(id);
		object result = default(T);
		if (typeof(T) == typeof(string))
		{
			result = value;
		}
		else if (typeof(T) == typeof(bool))
		{
			result = value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
		}
		else if (typeof(T) == typeof(int))
		{
			int number;
			int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
			result = number;
		}
		else if (typeof(T) == typeof(float))
		{
			float number;
			float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
			result = number;
		}
		return (T)result;
	}

	public static void storeSetting<T>(string id, T value)
	{
		string text = null;
		if (value is bool)
		{
			text = (bool)(object)value ? "1" : "0";
		}
		else if (value != null)
		{
			text = Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		if (text != null && SettingsIds.encrypted.Contains(id))
		{
			text = EncryptionHelper.EncryptString(id + text);
		}
		writeRaw(id, text);
	}

	/// <summary>
	/// Kept as Base64 text.
	/// </summary>
	public static void storePhoto(string id, byte[] png)
	{
		storeSetting(id, Convert.ToBase64String(png));
	}

	public static void storeFanTeam(FanTeam team)
	{
		storeTeam(team, "");
	}

	/// <summary>
	/// With no team stored the team's fields are null, so isInitialised is false.
	/// </summary>
	public static FanTeam retrieveFanTeam()
	{
		return retrieveTeam("");
	}

	public static void clearFanTeam()
	{
		foreach (string id in fanTeamIds)
		{
			writeRaw(id, null);
		}
	}

	public static void storeOpponentTeam(FanTeam team)
	{
		storeTeam(team, "O");
	}

	public static FanTeam retrieveOpponentTeam()
	{
		return retrieveTeam("O");
	}

	/// <summary>
	/// Migration: version 1 kept the encrypted ids in plain text. Each is encrypted with its id in
	/// front; a value that already reads back, such as a default inserted since, is left.
	/// </summary>
	public static void updateFrom1To2()
	{
		foreach (string id in SettingsIds.encrypted)
		{
			string raw = readRaw(id);
			if (raw != null && decrypt(id, raw) == null)
			{
				storeSetting(id, raw);
			}
		}
	}

	/// <summary>
	/// Builds up to 319 could encrypt a value more than once. Every layer is removed, leaving plain
	/// text for updateFrom1To2 to encrypt once.
	/// </summary>
	public static void undoMultipleUpdateFrom1To2()
	{
		foreach (string id in SettingsIds.encrypted)
		{
			string raw = readRaw(id);
			string plain;
			while (raw != null && (plain = decrypt(id, raw)) != null)
			{
				raw = plain;
			}
			writeRaw(id, raw);
		}
	}

	private static void storeTeam(FanTeam team, string suffix)
	{
		string[] values = { team.id.ToString(CultureInfo.InvariantCulture), team.name, team.shortName, team.shirtPattern,
			team.shirtColour1, team.shirtColour2, team.shortsColour, team.hairColour,
			team.socksColour, team.skinColour, team.primaryColour, team.secondaryColour };
		for (int i = 0; i < fanTeamIds.Length; i++)
		{
			storeSetting(fanTeamIds[i] + suffix, values[i]);
		}
	}

	private static FanTeam retrieveTeam(string suffix)
	{
		FanTeam team = new FanTeam();
		team.id = retrieveSetting<int>(SettingsIds.fcTeamId + suffix);
		team.name = readValue(SettingsIds.fcName + suffix);
		team.shortName = readValue(SettingsIds.fcShortName + suffix);
		team.shirtPattern = readValue(SettingsIds.fcShirtPattern + suffix);
		team.shirtColour1 = readValue(SettingsIds.fcShirtColour1 + suffix);
		team.shirtColour2 = readValue(SettingsIds.fcShirtColour2 + suffix);
		team.shortsColour = readValue(SettingsIds.fcShortsColour + suffix);
		team.hairColour = readValue(SettingsIds.fcHairColour + suffix);
		team.socksColour = readValue(SettingsIds.fcSocksColour + suffix);
		team.skinColour = readValue(SettingsIds.fcSkinColour + suffix);
		team.primaryColour = readValue(SettingsIds.fcPrimaryColour + suffix);
		team.secondaryColour = readValue(SettingsIds.fcSecondaryColour + suffix);
		return team;
	}

	private static string readValue(string id)
	{
		string raw = readRaw(id);
		if (raw != null && SettingsIds.encrypted.Contains(id))
		{
			return decrypt(id, raw);
		}
		return raw;
	}

	/// <summary>
	/// The value without the id in front, or null when it does not decrypt to that form.
	/// </summary>
	private static string decrypt(string id, string raw)
	{
		string text = EncryptionHelper.DecryptString(raw);
		return text != null && text.StartsWith(id) ? text.Substring(id.Length) : null;
	}

	private static string readRaw(string id)
	{
		SqliteCommand cmd = SqliteUtils.instance.getConnection("Progress").CreateCommand();
		cmd.CommandText = "SELECT value FROM settings WHERE id=?";
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(id));
		string value = cmd.ExecuteScalar() as string;
		cmd.Dispose();
		return value;
	}

	/// <summary>
	/// A null value removes the setting.
	/// </summary>
	private static void writeRaw(string id, string value)
	{
		SqliteCommand cmd = SqliteUtils.instance.getConnection("Progress").CreateCommand();
		cmd.CommandText = value == null ? "DELETE FROM settings WHERE id=?" : "REPLACE INTO settings ( id, value ) VALUES ( ?, ? )";
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(id));
		if (value != null)
		{
			cmd.Parameters.Add(SqliteUtils.newSqlParameter(value));
		}
		cmd.ExecuteNonQuery();
		cmd.Dispose();
	}
}
