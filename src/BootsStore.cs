/*
 * Reads boots and unlockables from the CoreData SQLite database and turns each row into a
 * BootsData or an Unlockable. Each method takes the connection from SqliteUtils, runs one query,
 * copies columns by position, then closes the reader and disposes the command. Boot ownership is
 * not stored in the boot row. A boot is owned when PurchaseStore records its id or Unibiller
 * counts a purchase of its purchaseId. The class also exposes fixed bounds of 0 to 10 for power
 * and curve.
 */
using Mono.Data.Sqlite;
using System.Collections.Generic;
using UnityEngine;

public class BootsStore
{
	public const float minPower = 0;
	public const float maxPower = 10;
	public const float minCurve = 0;
	public const float maxCurve = 10;
    static private SqliteConnection _connection;

	public static BootsData[] retrieveBoots()
	{
		// The connection is fetched rather than opened here and is not closed by this method. Only
		// the reader and the command are released at the end.
		SqliteConnection connection = SqliteUtils.instance.getConnection("CoreData");
		SqliteCommand command = connection.CreateCommand();

		// The GetString and GetFloat indices below depend on the order of this select list, so
		// reordering columns means updating every index.
		command.CommandText = "SELECT id, purchaseId, name, sprite, power, curve, loft, curveSpeed, showPower, showCurve, trailColor, unlockableId01, unlockableId02, unlockableId03, unlockableId04 FROM boots";
		SqliteDataReader reader = command.ExecuteReader();

		List<BootsData> items = new List<BootsData>();

		while (reader.Read())
		{
			BootsData item = new BootsData();
			item.id = reader.GetString(0);
			item.purchaseId = reader.GetString(1);
			item.name = reader.GetString(2);
			item.sprite = reader.GetString(3);
			item.power = reader.GetFloat(4);
			item.curve = reader.GetFloat(5);
			item.loft = reader.GetFloat(6);
			item.curveSpeed = reader.GetFloat(7);
			item.showPower = reader.GetFloat(8);
			item.showCurve = reader.GetFloat(9);
			// The colour column is read as text and turned into a Color by StickUtil.hexToColor.
			item.trailColor = StickUtil.hexToColor(reader.GetString(10));
			// Either source is enough: a local purchase record keyed by the boot id, or a store
			// purchase count above zero for the purchase id.
			item.owned = PurchaseStore.retrievePurchase(item.id) || Unibiller.GetPurchaseCount(item.purchaseId) > 0;

			List<string> unlockableIds = new List<string>();
			// Up to four unlock ids are kept, and slots holding UnlockableIds.None are skipped.
			// For example, a boot with only slots 1 and 3 filled gets a two-element array.
			if (reader.GetString(11) != UnlockableIds.None) unlockableIds.Add(reader.GetString(11));
			if (reader.GetString(12) != UnlockableIds.None) unlockableIds.Add(reader.GetString(12));
			if (reader.GetString(13) != UnlockableIds.None) unlockableIds.Add(reader.GetString(13));
			if (reader.GetString(14) != UnlockableIds.None) unlockableIds.Add(reader.GetString(14));
			item.unlockableIds = unlockableIds.ToArray();

			// Each boot row triggers three more queries to see whether a boot-unlocking unlockable
			// names this boot in its stringValue. If more than one matches, the last one checked
			// sets achievementId.
			Unlockable achievementBoot = retrieveUnlockable(UnlockableIds.UnlockBoots01);
			if (item.id == achievementBoot.stringValue)
				item.achievementId = UnlockableIds.UnlockBoots01;
			Unlockable achievementBoot2 = retrieveUnlockable(UnlockableIds.UnlockBoots02);
			if (item.id == achievementBoot2.stringValue)
				item.achievementId = UnlockableIds.UnlockBoots02;
			Unlockable achievementBoot3 = retrieveUnlockable(UnlockableIds.UnlockBoots03);
			if (item.id == achievementBoot3.stringValue)
				item.achievementId = UnlockableIds.UnlockBoots03;

			items.Add(item);
		}
		reader.Close();

		command.Dispose();

		// Rows come back in the order SQLite yields them, because the query has no ORDER BY.
		return items.ToArray();
	}

	public static BootsData retrieveBootById(string bootId)
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("CoreData");
		SqliteCommand command = connection.CreateCommand();
		
		command.CommandText = "SELECT id, purchaseId, name, sprite, power, curve, loft, curveSpeed, showPower, showCurve, trailColor, unlockableId01, unlockableId02, unlockableId03, unlockableId04 FROM boots WHERE id = ?";
		command.Parameters.Add(SqliteUtils.newSqlParameter(bootId));
		
		SqliteDataReader reader = command.ExecuteReader();
		
		// When no row matches, this new object is still returned with null strings and zero values
		// rather than null.
		BootsData item = new BootsData();
		
		if (reader.Read())
		{
			
			item.id = reader.GetString(0);
			item.purchaseId = reader.GetString(1);
			item.name = reader.GetString(2);
			item.sprite = reader.GetString(3);
			item.power = reader.GetFloat(4);
			item.curve = reader.GetFloat(5);
			item.loft = reader.GetFloat(6);
			item.curveSpeed = reader.GetFloat(7);
			item.showPower = reader.GetFloat(8);
			item.showCurve = reader.GetFloat(9);
			item.trailColor = StickUtil.hexToColor(reader.GetString(10));
			item.owned = PurchaseStore.retrievePurchase(item.id) || Unibiller.GetPurchaseCount(item.purchaseId) > 0;
			
			List<string> unlockableIds = new List<string>();
			if (reader.GetString(11) != UnlockableIds.None) unlockableIds.Add(reader.GetString(11));
			if (reader.GetString(12) != UnlockableIds.None) unlockableIds.Add(reader.GetString(12));
			if (reader.GetString(13) != UnlockableIds.None) unlockableIds.Add(reader.GetString(13));
			if (reader.GetString(14) != UnlockableIds.None) unlockableIds.Add(reader.GetString(14));
			// Unlike retrieveBoots, this method never fills in achievementId.
			item.unlockableIds = unlockableIds.ToArray();
		}
		reader.Close();
		
		command.Dispose();
		
		return item;
	}

	public static Unlockable[] retrieveUnlockables()
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("CoreData");
		SqliteCommand command = connection.CreateCommand();

		command.CommandText = "SELECT id, floatValue, stringValue FROM unlockables";
		SqliteDataReader reader = command.ExecuteReader();

		List<Unlockable> items = new List<Unlockable>();

		while (reader.Read())
		{
			Unlockable item = new Unlockable();
			item.id = reader.GetString(0);
			item.floatValue = reader.GetFloat(1);
			item.stringValue = reader.GetString(2);
            // Each unlockable's string value is written to the Unity log as it is read.
            Debug.Log(item.stringValue);

            items.Add(item);
		}
		reader.Close();

		command.Dispose();
		
		return items.ToArray();
	}

	public static Unlockable retrieveUnlockable(string unlockableId)
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("CoreData");
		SqliteCommand command = connection.CreateCommand();
		
		command.CommandText = "SELECT id, floatValue, stringValue FROM unlockables WHERE id = ?";
		command.Parameters.Add(SqliteUtils.newSqlParameter(unlockableId));
		
		SqliteDataReader reader = command.ExecuteReader();
		
		// A missing id yields a new Unlockable that no row has filled in, not null.
		Unlockable item = new Unlockable();
		
		if (reader.Read())
		{
			item.id = reader.GetString(0);
			item.floatValue = reader.GetFloat(1);
			item.stringValue = reader.GetString(2);
		}
		reader.Close();
		
		command.Dispose();
		
		return item;
	}
}
