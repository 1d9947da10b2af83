/// <summary>
/// Ids of the strings that StringsStore.retrieve looks up; each id is its own name.
/// </summary>
public class StringIds
{
	/// <summary>
	/// The value, not the constant's name, is the key passed to StringsStore.retrieve, so changing
	/// a literal needs the same key in the strings data; the list runs in alphabetical order
	/// ignoring case.
	/// </summary>
	public const string changeCountry = "changeCountry";
	public const string changeFanTeam = "changeFanTeam";
	public const string credits = "credits";
	public const string creditsCopy = "creditsCopy";
	public const string disclaimer = "disclaimer";
	public const string disclaimerMessage = "disclaimerMessage";
	public const string fcChangeTeamWarning = "fcChangeTeamWarning";
	public const string fcNoTeamFound = "fcNoTeamFound";
	public const string fcTeamSelectHelp = "fcTeamSelectHelp";
	/// <summary>
	/// howTo and the howtoCopy ids differ in the case of the t, and each literal is passed exactly
	/// as written.
	/// </summary>
	public const string howTo = "howTo";
	public const string howtoCopy1 = "howtoCopy1";
	public const string howtoCopy2 = "howtoCopy2";
	public const string howtoCopy3 = "howtoCopy3";
	public const string loginConflict = "loginConflict";
	public const string loginConflictAnonymous = "loginConflictAnonymous";
	public const string moreGames = "moreGames";
	public const string next = "next";
	public const string select = "select";
	public const string selectCountry = "selectCountry";
	public const string selectFanTeamTitle = "selectFanTeamTitle";
	public const string selectRegion = "selectRegion";
	public const string signIn = "signIn";
	public const string stickCreateAccount = "stickCreateAccount";
	public const string stickForgotPassword = "stickForgotPassword";
	public const string stickPassword = "stickPassword";
	public const string stickUsername = "stickUsername";
	public const string support = "support";
	/// <summary>
	/// Not every key lives here: MerchandiseMenu and WorldDomPostMatchOverlay pass literals such as
	/// "fcMerchandise" and "replay" straight to StringsStore.retrieve.
	/// </summary>
	public const string worldRankingsShort = "worldRankingsShort";
}
