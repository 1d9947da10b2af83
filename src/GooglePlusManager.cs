/// <summary>
/// The one SocialManager for Google Play Games.
/// </summary>
public class GooglePlusManager : SocialManager
{
	private static GooglePlusManager _instance;

	public static GooglePlusManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GooglePlusManager();
			}
			return _instance;
		}
	}

	private GooglePlusManager() : base(Platforms.GooglePlus)
	{
	}
}
