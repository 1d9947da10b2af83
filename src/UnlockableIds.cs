/// <summary>
/// String ids for unlockable goals, each equal to its field name, plus None. ids lists the eighteen
/// goal ids in declaration order and leaves out None. Static fields initialise in text order, so
/// ids must stay declared after the strings it copies, or it would hold nulls. The array holds the
/// string references taken at that point, so reassigning one of these non-readonly fields later
/// does not change ids.
/// </summary>
public class UnlockableIds
{
	public static string BeatWorldDomLevel01 = "BeatWorldDomLevel01";
	public static string BeatWorldDomLevel02 = "BeatWorldDomLevel02";
	public static string BeatWorldDomLevel03 = "BeatWorldDomLevel03";

	public static string TimeAttackScore01 = "TimeAttackScore01";
	public static string TimeAttackScore02 = "TimeAttackScore02";
	public static string TimeAttackScore03 = "TimeAttackScore03";
	
	public static string UnlockBoots01 = "UnlockBoots01";
	public static string UnlockBoots02 = "UnlockBoots02";
	public static string UnlockBoots03 = "UnlockBoots03";

	public static string TimeAttackScoreDays01 = "TimeAttackScoreDays01";
	public static string TimeAttackScoreDays02 = "TimeAttackScoreDays02";

	public static string OnlineLogIn = "OnlineLogIn";
	public static string InviteFriends = "InviteFriends";
	public static string SocialMediaBrag = "SocialMediaBrag";

	public static string CompleteFanChallengeMatch = "CompleteFanChallengeMatch";
	public static string AchieveFanChallengeLevel4 = "AchieveFanChallengeLevel4";
	public static string AchieveFanChallengeLevel7 = "AchieveFanChallengeLevel7";
	public static string AchieveFanChallengeLevel9 = "AchieveFanChallengeLevel9";

	
	public static string None = "None";

	public static string[] ids = new string[]{
		BeatWorldDomLevel01,
		BeatWorldDomLevel02,
		BeatWorldDomLevel03,
		TimeAttackScore01,
		TimeAttackScore02,
		TimeAttackScore03,
		UnlockBoots01,
		UnlockBoots02,
		UnlockBoots03,
		TimeAttackScoreDays01,
		TimeAttackScoreDays02,
		OnlineLogIn,
		InviteFriends,
		SocialMediaBrag,
		CompleteFanChallengeMatch,
		AchieveFanChallengeLevel4,
		AchieveFanChallengeLevel7,
		AchieveFanChallengeLevel9
	};
}
