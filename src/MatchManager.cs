/**
 * A class to manage the match. When the user plays a match the
 * Match is set here so it can be retreived by all scenes when the
 * game end is triggered
 **/
public class MatchManager
{

	/// <summary>
	/// Created on first access and kept for the life of the process, so a match set in one scene
	/// stays readable in the next.
	/// </summary>
	private static MatchManager _instance = null;
	/// <summary>
	/// Set when the user starts a match; scenes read it when the game end is triggered.
	/// </summary>
	public Match currentMatch;
	
    public MatchManager()
	{
	}

    public static MatchManager instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = new MatchManager();
            }
            return _instance;
        }
    }
}
