/*
 * Records boot purchases in the purchases table of the Progress database. Each id is stored
 * together with an encrypted copy of itself, and a row counts only if that copy decrypts back to
 * the same id. PurchaseIds holds the product ids and a default map, and updateFrom1To2 converts
 * rows from a plain "1" marker to the encrypted form.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System;

public class PurchaseIds
{
	public static readonly string Boots01 = "boots_01";
	public static readonly string Boots02 = "boots_02";
	public static readonly string Boots03 = "boots_03";
	public static readonly string Boots04 = "boots_04";
	public static readonly string Boots05 = "boots_05";
	public static readonly string Boots06 = "boots_06";
	public static readonly string Boots07 = "boots_07";

	public static readonly string TimeToken5 = "com.garteno.ixrobex.timeToken5";
	public static readonly string TimeToken20 = "com.garteno.ixrobex.timeToken20";
	public static readonly string TimeToken50 = "com.garteno.ixrobex.timeToken50";

	/// <summary>
	/// Starting value for each boots id; only Boots01 starts as "1".
	/// </summary>
	public static readonly Dictionary<string,string> defaults = new Dictionary<string, string>() {
			{ Boots01, "1" },
			{ Boots02, "0" },
			{ Boots03, "0" },
			{ Boots04, "0" },
			{ Boots05, "0" },
			{ Boots06, "0" },
			{ Boots07, "0" }
		};
}

public class PurchaseStore
{

	/// <summary>
	/// The id is kept in plain text as the key and encrypted as the value; REPLACE means storing an
	/// id a second time just overwrites the row.
	/// </summary>
	public static void storePurchase(string id)
	{
		string idCrypted = EncryptionHelper.EncryptString(id);

		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "REPLACE INTO purchases ( id, value ) VALUES ( ?, ? )";
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(id));
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(idCrypted));

		cmd.ExecuteNonQuery();
		
		cmd.Dispose();
	}
	

	public static bool retrievePurchase(string id)
	{
		// Always return boots01 as being purchased
		if (id == PurchaseIds.Boots01) {
			return true;
		}

		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "SELECT value FROM purchases WHERE id=?";
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(id));
		
		SqliteDataReader reader = cmd.ExecuteReader();
		
		bool value = false;
		if (reader.Read()) {
			string valueCrypted = reader.GetString(0);
			string decryptedValue = EncryptionHelper.DecryptString(valueCrypted);
			// A row counts only when decrypting its value gives back this same id, so a value
			// stored for a different id does not match.
			value = (decryptedValue == id);
		}
		
		reader.Close();
		cmd.Dispose();
		
		return value;
	}

	/// <summary>
	/// Migration that collects every id whose value is the plain "1" and rewrites that value as the
	/// encrypted id. The reader is closed before any update runs, and one UPDATE command is reused
	/// with its two parameters reassigned for each id.
	/// </summary>
	public static void updateFrom1To2()
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd;

		cmd = connection.CreateCommand();
		
		cmd.CommandText = "SELECT id, value FROM purchases";

		SqliteDataReader reader = cmd.ExecuteReader();

		List<string> ids = new List<string>();
		
		while (reader.Read()) {
			string id = reader.GetString(0);
			string value = reader.GetString(1);
			if (value == "1") {
				ids.Add(id);
			}
		}
		
		reader.Close();
		cmd.Dispose();

		if (ids.Count > 0) {
			SqliteCommand cmd2 = connection.CreateCommand();
			cmd2.CommandText = "UPDATE purchases SET value=? WHERE id=?";
			SqliteParameter value = new SqliteParameter();
			cmd2.Parameters.Add(value);
			SqliteParameter id = new SqliteParameter();
			cmd2.Parameters.Add(id);
			foreach (string key in ids) {
				value.Value = EncryptionHelper.EncryptString(key);
				id.Value = key;
				cmd2.ExecuteNonQuery();
			}
			cmd2.Dispose();
		}
	}

}
