/*
 * Keeps the player's local progress in the Progress SQLite database: world-domination results per
 * match, time-attack scores, and a progress value for each unlockable. Each method creates its own
 * command on the shared connection, binds values as ? parameters in column order, reads or writes,
 * and then disposes the command. The check methods build on these reads: they compare stored
 * results with thresholds from BootsStore, mark unlockables complete, and award boots once every
 * unlockable tied to them reaches 1. StorePlayerProgress merges a signed-in player's server data
 * into these tables, and ClearPlayerProgressForCleanLogin empties them on sign-out.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Mono.Data.Sqlite;
using System.Json;

public class ProgressStore
{

	/// <summary>
	/// Returns the stars stored for matchId, or -1 when no row exists, so callers can tell an
	/// unplayed level from one saved with 0 stars.
	/// </summary>
	public static int retrieveStarsForLevel( string matchId )
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "SELECT stars FROM worldDom WHERE matchId = ?";
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(matchId));
		
		SqliteDataReader reader = cmd.ExecuteReader();
		
		int stars = -1;
		if (reader.Read()) {
			stars = reader.GetInt32(0);
		}
		
		reader.Close();
		cmd.Dispose();
		
		return stars;
	}
	
	/// <summary>
	/// True only when a row for matchId has more than zero stars; a row with 0 stars counts the
	/// same as no row at all.
	/// </summary>
	public static bool hasDominatedLevel( string matchId )
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "SELECT stars FROM worldDom WHERE matchId = ? AND stars > 0";
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(matchId));
		
		SqliteDataReader reader = cmd.ExecuteReader();
		
		bool value = reader.Read();
	
		reader.Close();
		cmd.Dispose();
		
		return value;
	}
	
	/// <summary>
	/// Adds up the stars of every row, so an empty table gives 0.
	/// </summary>
	public static int retrieveTotalStars()
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "SELECT stars FROM worldDom";

		SqliteDataReader reader = cmd.ExecuteReader();
		
		int total = 0;
		while (reader.Read()) {
			total += reader.GetInt32(0);
		}
		
		reader.Close();
		cmd.Dispose();
		
		return total;
	}

	/// <summary>
	/// Rows come sorted by matchId, so index numbers them 1, 2, 3 in that order; for example, the
	/// third id in sort order gets index 3.
	/// </summary>
	public static Dictionary<string, WorldDomScoreData> retrieveAllWorldDom()
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "SELECT matchId, playerGoals, opponentGoals, won, stars FROM worldDom ORDER BY matchId";
		
		SqliteDataReader reader = cmd.ExecuteReader();
		
		int index = 1;
		Dictionary<string, WorldDomScoreData> doms = new Dictionary<string, WorldDomScoreData>();
		while (reader.Read()) {
			WorldDomScoreData dom = new WorldDomScoreData();
			dom.index = index;
			dom.id = reader.GetString(0);
			dom.playerGoals = reader.GetInt32(1);
			dom.opponentGoals = reader.GetInt32(2);
			dom.won = reader.GetBoolean(3);
			dom.stars = reader.GetInt32(4);
			index++;
			doms.Add(dom.id, dom);
		}
		
		reader.Close();
		cmd.Dispose();
		
		return doms;
	}
	
	/// <summary>
	/// Always returns an object, never null: when no row matches, the fields keep their initial
	/// values and index is not set. StorePlayerProgress treats a 0-0 result as a missing row.
	/// </summary>
	public static WorldDomScoreData retrieveWorldDomById(string matchId)
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "SELECT matchId, playerGoals, opponentGoals, won, stars FROM worldDom WHERE matchId = ?";
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(matchId));
		
		SqliteDataReader reader = cmd.ExecuteReader();
		
		WorldDomScoreData dom = new WorldDomScoreData();
		if (reader.Read() == true) {
			dom.id = reader.GetString(0);
			dom.playerGoals = reader.GetInt32(1);
			dom.opponentGoals = reader.GetInt32(2);
			dom.won = reader.GetBoolean(3);
			dom.stars = reader.GetInt32(4);
		}
		
		reader.Close();
		cmd.Dispose();
		
		return dom;
	}
	
	/// <summary>
	/// REPLACE overwrites the stored row on a key conflict instead of failing, so saving the same
	/// matchId twice keeps only the latest values.
	/// </summary>
	public static void storeWorldDom( WorldDomScoreData match )
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "REPLACE INTO worldDom ( matchId, playerGoals, opponentGoals, won, stars ) VALUES ( ?, ?, ?, ?, ? )";	
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(match.id));
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(match.playerGoals));
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(match.opponentGoals));
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(match.won));
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(match.stars));
		
		cmd.ExecuteNonQuery();
		
		cmd.Dispose();
	}

	/// <summary>
	/// Reads the row for a key such as "best" or "last"; when no row matches, the new object is
	/// returned without being filled in.
	/// </summary>
	public static TimeAttackScoreData retrieveTimeAttackScore( string id )
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "SELECT goals, score FROM timeAttack WHERE id = ?";
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(id));
		
		SqliteDataReader reader = cmd.ExecuteReader();
		
		TimeAttackScoreData timeAttack = new TimeAttackScoreData();
		if (reader.Read()) {
			timeAttack.goals = reader.GetInt32(0);
			timeAttack.score = reader.GetInt32(1);
		}
		
		reader.Close();
		cmd.Dispose();
		
		return timeAttack;
	}

	/// <summary>
	/// Overwrites any stored row with the same id, so "best" and "last" each hold one entry.
	/// </summary>
	public static void storeTimeAttack( string id, TimeAttackScoreData data )
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "REPLACE INTO timeAttack ( id, goals, score ) VALUES ( ?, ?, ? )";
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(id));
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(data.goals));
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(data.score));
		
		cmd.ExecuteNonQuery();
		
		cmd.Dispose();
	}

	/// <summary>
	/// Stores the progress for an unlockable, where 1 is what the check methods treat as complete.
	/// Unless ignoreSend is set, it then reports the value to the server under the stored player
	/// id. Callers applying values that came from the server pass true, so those values are not
	/// sent back.
	/// </summary>
	public static void storeUnlockable( string id, float unlockedFloat, bool ignoreSend = false)
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "REPLACE INTO unlockables ( id, unlocked ) VALUES ( ?, ? )";
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(id));
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(unlockedFloat));
		
		cmd.ExecuteNonQuery();
		
		cmd.Dispose();
		
		int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);

		GarteNoLogin login = new GarteNoLogin();
		if (!ignoreSend) {
			login.sendAchievementState(playerId,id,unlockedFloat);
		}
	}

	/// <summary>
	/// Returns 0 when the unlockable has no row, so an unlockable that was never touched reads as
	/// not started.
	/// </summary>
	public static float retrieveUnlockable( string id )
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "SELECT unlocked FROM unlockables WHERE id = ?";
		cmd.Parameters.Add(SqliteUtils.newSqlParameter(id));
		
		SqliteDataReader reader = cmd.ExecuteReader();
		
		float unlocked = 0f;
		if (reader.Read()) {
			unlocked = reader.GetFloat(0);
		}
		
		reader.Close();
		cmd.Dispose();
		
		return unlocked;
	}
	
	/// <summary>
	/// SELECT * is read by position, so this relies on the unlockables table having id as its first
	/// column and progress as its second.
	/// </summary>
	public static Dictionary<string, float> retrieveAllUnlockables()
	{
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();
		
		cmd.CommandText = "SELECT * FROM unlockables";
		
		SqliteDataReader reader = cmd.ExecuteReader();
		
		int index = 1;
		Dictionary<string, float> unlockables = new Dictionary<string, float>();
		while (reader.Read()) {
			string id = reader.GetString(0);
			float unlocked = reader.GetFloat(1);
			index++;
			unlockables.Add(id, unlocked);
		}
		
		reader.Close();
		cmd.Dispose();
		
		return unlockables;
	}
	

	/// <summary>
	/// checkBoots runs before the OR on every pass, so each boot gets its side effects even after
	/// an earlier one has returned true.
	/// </summary>
	public static bool checkBootUnlocked()
	{
		bool unlockedBoot = false;
		BootsData[] boots = BootsStore.retrieveBoots();
		for (int i = 0; i < boots.Length; i++) {
			bool unlocked = checkBoots(boots[i]);
			unlockedBoot = unlockedBoot || unlocked;
		}
		return unlockedBoot;
	}

	/// <summary>
	/// Only boots that are not owned and that have unlockables are evaluated; all others return
	/// false. Progress is the fraction of their unlockables that are at exactly 1. For example,
	/// three ids with two complete give 0.667. Returns true only at full progress.
	/// </summary>
	public static bool checkBoots( BootsData bootsData )
	{
		if (bootsData.unlockableIds.Length > 0 && !bootsData.owned) {
			float progress = 0;
			for (int j = 0; j < bootsData.unlockableIds.Length; j++) {
				float unlockable = ProgressStore.retrieveUnlockable(bootsData.unlockableIds[j]);
				if (unlockable == 1) {
					progress++;
				}
			}
			// The count complete is divided once, so all of them complete gives exactly 1.
			progress /= bootsData.unlockableIds.Length;
			float achieveProgress = ProgressStore.retrieveUnlockable(bootsData.achievementId);

			// When progress equals the value already stored under the achievement id, nothing is
			// written. This keeps the purchase and the analytics event from repeating on every
			// check.
			if (progress > 0 && progress != achieveProgress) {
				if (progress == 1) {
					// the player has unlocked the boots, store purchase
					SettingsStore.storeSetting(SettingsIds.hasToVisitBootRoom, true);
					PurchaseStore.storePurchase(bootsData.id);
					
					string eventName = "Unlocked - Boots";
					Dictionary<string,string> parameters = new Dictionary<string, string>();
					parameters.Add("bootName", bootsData.name);
					FlurryAnalytics.logEventWithParameters( eventName, parameters, false );

				}
				// Mirrors the fractional progress, for example 0.667, onto whichever of the three
				// boot unlockables names these boots.
				checkBootUnlockable( bootsData.id, progress );
			}						
			return progress == 1;
		}
		return false;
	}
	/// <summary>
	/// Compares bootId with the boots named by each of the three boot unlockables and stores
	/// unlockFloat for any that match. It passes ignoreSend as true, so nothing is sent.
	/// </summary>
	public static void checkBootUnlockable( string bootId, float unlockFloat = 1f )
	{
		Unlockable unlockable = BootsStore.retrieveUnlockable(UnlockableIds.UnlockBoots01);
		if (bootId == unlockable.stringValue) {
			storeUnlockable(UnlockableIds.UnlockBoots01, unlockFloat, true);
		}
		unlockable = BootsStore.retrieveUnlockable(UnlockableIds.UnlockBoots02);
		if (bootId == unlockable.stringValue) {
			storeUnlockable(UnlockableIds.UnlockBoots02, unlockFloat, true);
		}
		unlockable = BootsStore.retrieveUnlockable(UnlockableIds.UnlockBoots03);
		if (bootId == unlockable.stringValue) {
			storeUnlockable(UnlockableIds.UnlockBoots03, unlockFloat, true);
		}
	}

	/// <summary>
	/// A playerId of 0 marks the player as signed out, so a second call returns at once.
	/// </summary>
	public static void ClearPlayerProgressForCleanLogin()
	{
		int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);

		if (playerId == 0) {
			// Already cleared
			return;
		}
		
		// Resets the identity fields and the sign-in flag and id of each provider.
		SettingsStore.storeSetting(SettingsIds.playerId,0);
		SettingsStore.storeSetting(SettingsIds.playerShortName,string.Empty);
		SettingsStore.storeSetting(SettingsIds.playerFullName,string.Empty);
		SettingsStore.storeSetting(SettingsIds.isSignedIn,false);
		SettingsStore.storeSetting(SettingsIds.country,string.Empty);
		
		SettingsStore.storeSetting(SettingsIds.isSignedInWithFacebook,false);
		SettingsStore.storeSetting(SettingsIds.facebookPlayerId,string.Empty);
		SettingsStore.storeSetting(SettingsIds.isSignedInWithGameCenter,false);
		SettingsStore.storeSetting(SettingsIds.gameCenterPlayerId,string.Empty);
		SettingsStore.storeSetting(SettingsIds.isSignedInWithGooglePlus,false);
		SettingsStore.storeSetting(SettingsIds.googlePlusPlayerId,string.Empty);
		
		SettingsStore.clearFanTeam();
		
		// Only the world-domination and time-attack rows are deleted; unlockables and purchases
		// stay. One command is reused by swapping its text between the two deletes.
		SqliteConnection connection = SqliteUtils.instance.getConnection("Progress");
		SqliteCommand cmd = connection.CreateCommand();

		cmd.CommandText = "DELETE FROM worldDom";

		cmd.ExecuteNonQuery();
		
		cmd.CommandText = "DELETE FROM timeAttack";

		cmd.ExecuteNonQuery();

		cmd.Dispose();

	}
	
	/// <summary>
	/// The identity and the signed-in flag are always written; everything below is applied only
	/// when country is non-null.
	/// </summary>
	public static void StorePlayerProgress( UserData userData )
	{
		SettingsStore.storeSetting(SettingsIds.playerId,userData.playerId);
		SettingsStore.storeSetting(SettingsIds.playerShortName,userData.displayName);
		SettingsStore.storeSetting(SettingsIds.playerFullName,userData.displayName);
		SettingsStore.storeSetting(SettingsIds.isSignedIn,true);
		if (userData.country != null) {
			if (userData.country != string.Empty)
				SettingsStore.storeSetting(SettingsIds.country,userData.country);
			if (userData.avatar != string.Empty)
				SettingsStore.storeSetting(SettingsIds.avatarImageSelected,userData.avatar);
			if (userData.fanTeam != null) {			
				SettingsStore.storeFanTeam(userData.fanTeam);
			}
			
			// store highest world dom scores
			if (userData.worldDomScores != null) {
				for (int i = 0; i < userData.worldDomScores.Length; i++) {
					WorldDomScoreData worldDomStore = userData.worldDomScores[i];
					WorldDomScoreData worldDomLocal = ProgressStore.retrieveWorldDomById(worldDomStore.id);
					// The server row replaces the local one when it has more stars, a larger goal
					// difference, or when the local row is 0-0, which is also how a missing local
					// row looks. For example, a local 2-star 3-1 (difference 2) is replaced by a
					// server 2-star 4-1 (difference 3).
					if ((worldDomLocal == null) ||
						(worldDomLocal.stars < worldDomStore.stars) ||
						(worldDomStore.playerGoals - worldDomStore.opponentGoals > worldDomLocal.playerGoals - worldDomLocal.opponentGoals) ||
						(worldDomLocal.playerGoals == 0 && worldDomLocal.opponentGoals == 0)) {
						ProgressStore.storeWorldDom(userData.worldDomScores[i]);
					}
				}
			}
			
			// A server best of 0 skips this block. Both last and best are written only when the
			// server best beats the local best, and only their score is set.
			if (userData.timeAttackBestScore != 0) {
				TimeAttackScoreData timeAttackStoreBest = ProgressStore.retrieveTimeAttackScore("best");
				
				TimeAttackScoreData timeAttackLastScore = new TimeAttackScoreData();
				TimeAttackScoreData timeAttackBestScore = new TimeAttackScoreData();

				timeAttackLastScore.score = userData.timeAttackLastScore;
				timeAttackBestScore.score = userData.timeAttackBestScore;
				if (timeAttackBestScore.score > timeAttackStoreBest.score) {
					ProgressStore.storeTimeAttack("last", timeAttackLastScore);
					ProgressStore.storeTimeAttack("best", timeAttackBestScore);
				}
			}
			
			if (userData.achievements != null) {
				foreach (AchievementData achievement in userData.achievements) {
					// ignoreSend is true so that values which came from the server are not sent
					// back to it.
					storeUnlockable(achievement.id, achievement.progress, true);
				}
			}
			
			if (userData.boots != null) {
				
				// Each boot owned on the server is stored as a purchase, and each of its
				// unlockables still below 1 is set to 1 and sent.
				for (int i = 0; i < userData.boots.Length; i++) {
					PurchaseStore.storePurchase(userData.boots[i]);
					BootsData boots = BootsStore.retrieveBootById(userData.boots[i]);
					foreach (string unlockableId in boots.unlockableIds) {
						if (ProgressStore.retrieveUnlockable(unlockableId) < 1f) {
							Debug.Log("unlockableId " +ProgressStore.retrieveUnlockable(unlockableId));
							ProgressStore.storeUnlockable(unlockableId, 1f, false);
						}
					}
				}
			}
			// The thresholds are checked again because the merged scores may now cross them.
			checkWorldDomUnlockables();
			checkTimeAttackUnlockables();
		}
	}
	
	/// <summary>
	/// Each of the three is skipped once it is at 1. The floatValue of its definition supplies the
	/// level number in the match id: 5 gives "worldDom05" for the first, and 12 gives "worldDom12"
	/// for the other two. An unlockable is marked complete and sent once that level has stars.
	/// </summary>
	public static void checkWorldDomUnlockables()
	{
		if (ProgressStore.retrieveUnlockable(UnlockableIds.BeatWorldDomLevel01) != 1f) {
			Unlockable worldDomLeagueLevel01 = BootsStore.retrieveUnlockable(UnlockableIds.BeatWorldDomLevel01);
			if (ProgressStore.hasDominatedLevel("worldDom0" + worldDomLeagueLevel01.floatValue) == true ) {
				ProgressStore.storeUnlockable(UnlockableIds.BeatWorldDomLevel01, 1f,false);
			}
		}
		if (ProgressStore.retrieveUnlockable(UnlockableIds.BeatWorldDomLevel02) != 1f) {
			Unlockable worldDomLeagueLevel02 = BootsStore.retrieveUnlockable(UnlockableIds.BeatWorldDomLevel02);
			if (ProgressStore.hasDominatedLevel("worldDom" + worldDomLeagueLevel02.floatValue) == true ) {
				ProgressStore.storeUnlockable(UnlockableIds.BeatWorldDomLevel02, 1f,false);
			}
		}
		if (ProgressStore.retrieveUnlockable(UnlockableIds.BeatWorldDomLevel03) != 1f) {
			Unlockable worldDomLeagueLevel03 = BootsStore.retrieveUnlockable(UnlockableIds.BeatWorldDomLevel03);
			if (ProgressStore.hasDominatedLevel("worldDom" + worldDomLeagueLevel03.floatValue) == true ) {
				ProgressStore.storeUnlockable(UnlockableIds.BeatWorldDomLevel03, 1f, false);
			}
		}
	}
	
	
	/// <summary>
	/// The best score must be strictly above the threshold: a best of 500 against a threshold of
	/// 500 unlocks nothing.
	/// </summary>
	public static void checkTimeAttackUnlockables()
	{
		int timeAttackScoreBest = ProgressStore.retrieveTimeAttackScore("best").score;
	
		if (ProgressStore.retrieveUnlockable(UnlockableIds.TimeAttackScore01) != 1f) {
			Unlockable score01 = BootsStore.retrieveUnlockable(UnlockableIds.TimeAttackScore01);
			if (timeAttackScoreBest > score01.floatValue) {
				ProgressStore.storeUnlockable(UnlockableIds.TimeAttackScore01, 1f, false);
			}
		}
		if (ProgressStore.retrieveUnlockable(UnlockableIds.TimeAttackScore02) != 1f) {
			Unlockable score02 = BootsStore.retrieveUnlockable(UnlockableIds.TimeAttackScore02);
			if (timeAttackScoreBest > score02.floatValue) {
				ProgressStore.storeUnlockable(UnlockableIds.TimeAttackScore02, 1f, false);
			}
		}
		if (ProgressStore.retrieveUnlockable(UnlockableIds.TimeAttackScore03) != 1f) {
			Unlockable score03 = BootsStore.retrieveUnlockable(UnlockableIds.TimeAttackScore03);
			if (timeAttackScoreBest > score03.floatValue) {
				ProgressStore.storeUnlockable(UnlockableIds.TimeAttackScore03, 1f, false);
			}
		}
	}
	
	/// <summary>
	/// A lower level number is better here: level 4 unlocks all three, level 8 unlocks only the
	/// level-9 one, and level 10 unlocks none. Each unlockable is written only while it is still
	/// below 1.
	/// </summary>
	public static void checkFanChallengeUnlockablesForLevel( int level )
	{
		if (level <= 9) {
			if (ProgressStore.retrieveUnlockable(UnlockableIds.AchieveFanChallengeLevel9) < 1f) {
				ProgressStore.storeUnlockable(UnlockableIds.AchieveFanChallengeLevel9, 1f, false);
			}
		}
		if (level <= 7) {
			if (ProgressStore.retrieveUnlockable(UnlockableIds.AchieveFanChallengeLevel7) < 1f) {
				ProgressStore.storeUnlockable(UnlockableIds.AchieveFanChallengeLevel7, 1f, false);
			}
		}
		if (level <= 4) {
			if (ProgressStore.retrieveUnlockable(UnlockableIds.AchieveFanChallengeLevel4) < 1f) {
				ProgressStore.storeUnlockable(UnlockableIds.AchieveFanChallengeLevel4, 1f, false);
			}
		}
	}
}
