/// <summary>
/// Gathers achievement identifiers as public static string fields, grouped under section comments.
/// Most values repeat the field name. The cap fields hold strings that start with the number, so
/// cap25 holds "25Cap", and parkingTheBus holds "parkingBus". Code that builds or compares ids must
/// use the stored value, not the field name. The fields are not const or readonly, so each read
/// sees whatever value the field holds at that moment.
/// </summary>
public class AchievementIds
{
    // ******** ORDER CHANGED
    public static string worldBeaters = "worldBeaters";
    public static string worldDominator = "worldDominator";
    public static string globalSuperstar = "globalSuperstar";
    public static string gamblingAddict = "gamblingAddict";
    public static string hatTrickHero = "hatTrickHero";
    public static string buildingBlocks = "buildingBlocks";

    // ******** PLAY YOURSELF INTO FORM
    public static string cap1 = "1Cap";
    public static string cap25 = "25Cap";
    public static string cap50 = "50Cap";
    public static string cap75 = "75Cap";

    // ******** WINNING
    public static string centurion = "centurion";
    public static string mOTM = "mOTM";
    public static string wonderKid = "wonderKid";

    public static string seasonedPro = "seasonedPro";
    public static string veteran = "veteran";

    public static string corridorOfUncertainty = "corridorOfUncertainty";
    public static string swag = "swag";

    // ******** GOAL RELATED
    public static string goldBalls = "goldBalls";
    public static string friendlyCompetition = "friendlyCompetition";
    public static string top = "top";
    public static string dummyKing = "dummyKing";
    public static string fergieTime = "fergieTime";

    // ******** HUD RELATED
    public static string goldenGoal = "goldenGoal";
    public static string playtoWhistle = "playtoWhistle";
    public static string rowZ = "rowZ";
    public static string parkingTheBus = "parkingBus";
    public static string squeakyTime = "squeakyTime";
    public static string onARoll = "onARoll";
}
