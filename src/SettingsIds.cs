/*
 * Defines the string keys for stored settings, a table of default values for some of those keys,
 * and a list of keys flagged as encrypted. All members are static, and the dictionary and list are
 * built from the key fields during static initialization, so callers reach them through the type
 * name. A caller can look up a key's default in the table and check whether the key is in the
 * encrypted list.
 */
using System.Collections.Generic;

public class SettingsIds
{
	/// <summary>
	/// Each field's value is the literal key string used for storage, so renaming a field is
	/// harmless, but changing its value changes which stored entry is read.
	/// </summary>
	public static readonly string version = "version";
	public static readonly string buildNumber = "buildNumber";
	public static readonly string dataFileBuildTime = "dataFileBuildTime";
	/// <summary>
	/// Unlike its neighbours, this value ends with an underscore, so it does not equal the field
	/// name.
	/// </summary>
	public static readonly string stringsFileBuildTime = "stringsFileBuildTime_";
	public static readonly string serverDomain = "serverDomain";
	public static readonly string playerId = "playerId";
	public static readonly string playerShortName = "playerShortName";
	public static readonly string playerFullName = "playerFullName";
	public static readonly string isSignedIn = "isSignedIn";
	public static readonly string isSignedInWithGameCenter = "isSignedInWithGameCenter";
	public static readonly string gameCenterPlayerId = "gameCenterPlayerId";
	public static readonly string isSignedInWithGooglePlus = "isSignedInWithGooglePlus";
	public static readonly string googlePlusPlayerId = "googlePlusPlayerId";
	public static readonly string socialNetworkPhoto = "socialNetworkPhoto";
	public static readonly string isSignedInWithFacebook = "isSignedInWithFacebook";
	public static readonly string facebookPlayerId = "facebookPlayerId";
	public static readonly string isAnonymous = "isAnonymous";
	/// <summary>
	/// The field is named country, but its stored key is "teamId", so lookups through this field
	/// use that string.
	/// </summary>
	public static readonly string country = "teamId";
	public static readonly string bootId = "bootId";
	public static readonly string numberOfWorldDom = "numberOfWorldDom";
	public static readonly string numberOfGames = "numberOfGames";
	public static readonly string lastInterstitial = "lastInterstitial";
	public static readonly string hasPurchased = "hasPurchased";
	public static readonly string hasShownHowTo = "hasShownHowTo";
	public static readonly string hasToVisitBootRoom = "hasToVisitBootRoom";
	public static readonly string isMuted = "isMuted";
	public static readonly string numberOfGoals = "numberOfGoals";
	public static readonly string numberOfDeflections = "numberOfDeflections";
	public static readonly string numberOfGoldenBallGoals = "numberOfGoldenBallGoals";
	public static readonly string hasScoredGoldWD = "hasScoredGoldWD";
	public static readonly string numberOfDoubleOrNothingWins = "numberOfDoubleOrNothingWins";
	public static readonly string justDominatedIndex = "justDominatedIndex";
	public static readonly string hasRatedGame = "hasRatedGame";
	public static readonly string hasNotRatedGameTimes = "hasNotRatedGameTimes";
	public static readonly string worldDomLastMatchIndex = "worldDomLastMatchIndex";
	public static readonly string timeAttackPlayedTimes = "timeAttackPlayedTimes";
	public static readonly string timeAttackSubmitInARow = "timeAttackSubmitInARow";
	public static readonly string timeAttackSubmitLastDay = "timeAttackSubmitLastDay";
	public static readonly string timeAttackTimesWithFriends = "timeAttackTimesWithFriends";
	public static readonly string mainMenuLastSelectedTile = "mainMenuLastSelectedTile";
	public static readonly string worldDomLastSelectedTile = "worldDomLastSelectedTile";
	public static readonly string avatarSelected = "avatarSelected";
	public static readonly string avatarImageSelected = "avatarImageSelected";
	/// <summary>
	/// The stored key is "avatarURL", not the field name.
	/// </summary>
	public static readonly string facebookAvatarURL = "avatarURL";
	public static readonly string encryptionFixed = "encryptionFixed";
	public static readonly string fcTeamId = "fcTeamId";
	public static readonly string fcName = "fcName";
	public static readonly string fcShortName = "fcShortName";
	public static readonly string fcShirtPattern = "fcShirtPattern";
	public static readonly string fcShirtColour1 = "fcShirtColour1";
	public static readonly string fcShirtColour2 = "fcShirtColour2";
	public static readonly string fcShortsColour = "fcShortsColour";
	public static readonly string fcHairColour = "fcHairColour";
	public static readonly string fcSocksColour = "fcSocksColour";
	public static readonly string fcSkinColour = "fcSkinColour";
	public static readonly string fcPrimaryColour = "fcPrimaryColour";
	public static readonly string fcSecondaryColour = "fcSecondaryColour";
	/// <summary>
	/// These keys repeat the fc group above, each with a trailing O, so the two groups are stored
	/// under separate keys; they need no entries in defaults or encrypted.
	/// </summary>
	public static readonly string fcTeamIdO = "fcTeamIdO";
	public static readonly string fcNameO = "fcNameO";
	public static readonly string fcShortNameO = "fcShortNameO";
	public static readonly string fcShirtPatternO = "fcShirtPatternO";
	public static readonly string fcShirtColour1O = "fcShirtColour1O";
	public static readonly string fcShirtColour2O = "fcShirtColour2O";
	public static readonly string fcShortsColourO = "fcShortsColourO";
	public static readonly string fcHairColourO = "fcHairColourO";
	public static readonly string fcSocksColourO = "fcSocksColourO";
	public static readonly string fcSkinColourO = "fcSkinColourO";
	public static readonly string fcPrimaryColourO = "fcPrimaryColourO";
	public static readonly string fcSecondaryColourO = "fcSecondaryColourO";
	public static readonly string fcPlayerLevel = "fcPlayerLevel";
	public static readonly string fcPlayerTeam = "fcPlayerTeam";
	public static readonly string fcEndTime = "fcEndTime";
	public static readonly string fcUnlockedMerchandise = "fcUnlockedMerchandise";
	public static readonly string fcMerchandiseDisplay = "fcMerchandiseDisplay";
	public static readonly string fcOpponentLevel = "fcOpponentLevel";
	public static readonly string fcOpponentTeam = "fcOpponentTeam";
	public static readonly string fcOpponentName = "fcOpponentName";
	public static readonly string fcOpponentAvatar = "fcOpponentAvatar";
	/// <summary>
	/// Static readonly fields are initialized in textual order, so this table must stay below the
	/// key fields; if it were moved above them, its keys would still be null and Add would throw. A
	/// duplicate key would also throw, failing type initialization. Every value is a string: most
	/// flags and counters default to "0", but hasScoredGoldWD uses "false", justDominatedIndex uses
	/// "-1", and mainMenuLastSelectedTile uses "1". Keys such as version, buildNumber, hasPurchased
	/// and all fc keys have no entry here, so looking one of them up with the indexer throws
	/// KeyNotFoundException, while TryGetValue returns false.
	/// </summary>
	public static readonly Dictionary<string, string> defaults = new Dictionary<string, string>()
	{
		{serverDomain, string.Empty},
		{isSignedIn, "0"},
		{isSignedInWithGameCenter, "0"},
		{ gameCenterPlayerId, string.Empty},
		{isSignedInWithGooglePlus, "0"},
		{googlePlusPlayerId, string.Empty},
		{isSignedInWithFacebook, "0"},
		{facebookPlayerId, string.Empty},
		{isAnonymous, "0"},
		{playerId, "0"},
		{playerFullName, string.Empty},
		{playerShortName, string.Empty},
		{country, string.Empty},
		{bootId, "boots_01"},
		{numberOfWorldDom, "0"},
		{numberOfGames, "0"},
		{lastInterstitial, "0"},
		{hasShownHowTo, "0"},
		{hasToVisitBootRoom, "0"},
		{isMuted, "0"},
		{numberOfGoals, "0"},
		{numberOfDeflections, "0"},
		{numberOfGoldenBallGoals, "0"},
		{hasScoredGoldWD, "false"},
		{numberOfDoubleOrNothingWins, "0"},
		{justDominatedIndex, "-1"},
		{hasRatedGame, "0"},
		{hasNotRatedGameTimes, "0"},
		{timeAttackSubmitInARow, "0"},
		{timeAttackSubmitLastDay, "0"},
		{timeAttackTimesWithFriends, "0"},
		{mainMenuLastSelectedTile, "1"},
		{worldDomLastSelectedTile, "0"}
	};
	/// <summary>
	/// Lists the keys flagged as encrypted; it refers to the same field values, so a renamed key
	/// value stays consistent here. hasPurchased appears here but has no default in the table
	/// above.
	/// </summary>
	public static readonly List<string> encrypted = new List<string>()
	{
		playerId,
		hasPurchased,
		serverDomain,
		gameCenterPlayerId,
		googlePlusPlayerId,
		facebookPlayerId,
		bootId
	};
	

	/// <summary>
	/// Every member is static, so an instance carries no state of its own.
	/// </summary>
	public SettingsIds()
	{
	}
}
