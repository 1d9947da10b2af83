/*
 * Heads-up display for the two-half modes worldDom and fanChallenge. init picks the half length
 * from GameConfig by game mode, hooks pause handling, writes the team names and colours, places
 * the pivots and initialises the scorecard animation and the missed title. Every frame, Update
 * turns Escape into a pause request and rewrites the clock and score. secondHalfStarted changes
 * the clock formula, and ScoreCardScoreAnimation reads matchLength and secondHalf from this
 * object.
 */
using UnityEngine;

public class WorldDomHUD : MonoBehaviour 
{	
	public CCText goalTitle;
	public TextMesh timeLabel;
	public TextMesh scoreLabel;
	
	public TextMesh playerTeamNameLabel;
	public TextMesh opponentTeamNameLabel;
	public MeshFilter playerTeamColor;
	public MeshFilter opponentTeamColor;

	public Button pauseButton;
	private Match match;
	
	public GameObject leftPivot;
	public GameObject rightPivot;
	
	public GameObject flash;

	public MissedTitle missedTitle;
	
	public Animation scorecardAnimation;
	public ScoreCardScoreAnimation scorecardScoreAnimation;
	
	bool paused;
	
	[HideInInspector]
	public bool secondHalf;
	/// <summary>
	/// Read by ScoreCardScoreAnimation for its alert clock; it stays 45 if init meets an unknown
	/// mode.
	/// </summary>
	[HideInInspector]
	public float matchLength = 45;
	
	void activatePauseButton(bool active)
	{
		pauseButton.gameObject.SetActive(active);
	}
	/// <summary>
	/// Only the pause button is hidden; the scorecard and labels stay active.
	/// </summary>
	public void deactivateApartFromScorecard()
	{
		activatePauseButton(false);
	}
	
	public void reactivate()
	{
		activatePauseButton(true);
	}
	
	public void init(Match match)
	{		
		this.match = match;

		// Any other mode logs an error and keeps the default half length.
		if (match.matchConfig.gameMode == "worldDom")
		{
			matchLength = GameConfig.worldDomTime;
		}
		else if (match.matchConfig.gameMode == "fanChallenge")
		{
			matchLength = GameConfig.fanChallengeTime;
		}
		else
		{
			Debug.LogError("Invalid gameMode (" + match.matchConfig.gameMode + ") for this HUD");
		}

		pauseButton.click += pauseButtonClick;
		MessageBus.instance.GamePaused += onPaused;
		
		playerTeamNameLabel.text = match.matchConfig.playerTeam.shortName;
		opponentTeamNameLabel.text = match.matchConfig.opponentTeam.shortName;
		
		// Each team's mainColour hex string is converted to a Color and written into that team's
		// swatch mesh.
		StickUtil.setVertexColor(playerTeamColor.mesh, StickUtil.hexToColor(match.matchConfig.playerTeam.mainColour));
		StickUtil.setVertexColor(opponentTeamColor.mesh, StickUtil.hexToColor(match.matchConfig.opponentTeam.mainColour));
		
		leftPivot.transform.position = new Vector3(Dimensions.left, leftPivot.transform.position.y, 0f);
		rightPivot.transform.position = new Vector3(Dimensions.right, rightPivot.transform.position.y, 0f);
		
		//toggle the flash so we main ease stuff fixes
		flash.gameObject.SetActive(true);
		goalTitle.Text = StringsStore.retrieve("goal");
		flash.gameObject.SetActive(false);		
		
		flash.transform.position = new Vector3(0f, flash.transform.position.y, flash.transform.position.z);
		
		// Must follow the assignment of match, since the scorecard animation reads this HUD's
		// fields later.
		scorecardScoreAnimation.init(match, this);
		
		updateTimeAndScore();
		
		missedTitle.init();
	}
	
	/// <summary>
	/// From now on the clock adds one half's length, so it counts up across both halves combined.
	/// </summary>
	public void secondHalfStarted()
	{
		secondHalf = true;
	}
	
	public void playAnimation()
	{
        scorecardAnimation["WorldDomHUD_Anim"].speed = 1f;
        scorecardAnimation.Rewind("WorldDomHUD_Anim");
        scorecardAnimation.Play("WorldDomHUD_Anim");
	}
	
	public void score(bool delayTime, bool isOpponent = false)
	{
		scorecardScoreAnimation.score(delayTime, isOpponent);
	}
	
	public void showMissedTitle(Vector2 screenPosition, string text)
	{	
		missedTitle.startAnimation(screenPosition, text);
	}
	
	void Update()
	{		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			pauseButtonClick();
		}

		updateTimeAndScore();
	}
	
	void onPaused(bool paused)
	{
		this.paused = paused;
		
		// Hides a running miss pop-up when the game pauses; unpausing does not bring it back.
		if (paused)
		{
			missedTitle.hide();
		}
	}
	
	void updateTimeAndScore()
	{
		// For a 45 second half with 10 seconds played, the clock shows 10 in the first half and 55
		// in the second.
		float secondsLeftForClock = matchLength - match.time;
		// With matchLength 45 and match.time 10, the value is 35 in the first half and 80 in the
		// second.
		if (secondHalf)
		{
			secondsLeftForClock += matchLength;
		}
		timeLabel.text = StickUtil.formatTimeSecondsAndMilliseconds(secondsLeftForClock);
		// Shown as player goals first, e.g. "2 - 1".
		scoreLabel.text = match.playerNumGoals + " - " + match.opponentNumGoals;
	}

	void pauseButtonClick()
	{	
		if (!paused)
		{
			MessageBus.instance.dispatchGamePaused(true);
		}
	}
	
	//also pause if alt-tabbed
	void OnApplicationPause(bool justPaused)
	{
		// The flag is true when the application is being paused; a pause is requested only if the
		// game is not already paused.
		if (justPaused && !paused)
		{
			MessageBus.instance.dispatchGamePaused(true);
		}
		
	}
}
