/*
 * Holds string keys for the config table that ConfigStore.retrieveConfig looks up by id, and each
 * value equals its field name.
 */
using System;

public class ConfigIds
{
    public static readonly String showRatingPrompt = "showRatingPrompt";
	/// <summary>
	/// Keys come in numbered sets 1 to 3. Each set has a WorldDomLevel key, a TimeAttackAfterPlays
	/// key and, further down, a FanChallengeLevel key.
	/// </summary>
	public static readonly String rating1WorldDomLevel = "rating1WorldDomLevel";
	public static readonly String rating1TimeAttackAfterPlays = "rating1TimeAttackAfterPlays";
	public static readonly String rating2WorldDomLevel = "rating2WorldDomLevel";
	public static readonly String rating2TimeAttackAfterPlays = "rating2TimeAttackAfterPlays";
	public static readonly String rating3WorldDomLevel = "rating3WorldDomLevel";
	public static readonly String rating3TimeAttackAfterPlays = "rating3TimeAttackAfterPlays";
	public static readonly String rating1FanChallengeLevel = "rating1FanChallengeLevel";
	public static readonly String rating2FanChallengeLevel = "rating2FanChallengeLevel";
	public static readonly String rating3FanChallengeLevel = "rating3FanChallengeLevel";
    /// <summary>
    /// The three MinimumVersion keys pair with the same three modes named in the rating keys.
    /// </summary>
    public static readonly String timeAttackMinimumVersion = "timeAttackMinimumVersion";
    public static readonly String worldDomMinimumVersion = "worldDomMinimumVersion";
    public static readonly String fanChallengeMinimumVersion = "fanChallengeMinimumVersion";
}
