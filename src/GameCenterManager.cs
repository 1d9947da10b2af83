/// <summary>
/// The one SocialManager for Game Center.
/// </summary>
public class GameCenterManager : SocialManager
{
	private static GameCenterManager _instance;

	public static GameCenterManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameCenterManager();
			}
			return _instance;
		}
	}

	private GameCenterManager() : base(Platforms.GameCenter)
	{
	}
}
