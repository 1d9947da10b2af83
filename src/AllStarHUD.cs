/*
 * Drives the heads-up display for a timed mode. init stores the match, hooks the pause button and
 * the MessageBus GamePaused event, moves the pivots to the screen edges and fills the labels once.
 * Every frame, Update may run a one-shot delayed action, turns Escape into a pause request and
 * rewrites the labels from the match. playAnimation plays the first scorecard clip and schedules
 * showExtraTime one second later. That slides the extra object onto the time label, and when the
 * slide ends, flashTimer hides it and plays the second clip.
 */
using System;
using UnityEngine;
using System.Globalization;

public class AllStarHUD : MonoBehaviour 
{	
	public CCText goalTitle;
	public TextMesh timeLabel;
	public TextMesh goalsLabel;
	public TextMesh scoreLabel;
	public MeshFilter playerTeamColor;

	public Button pauseButton;
	private Match match;
	
	public GameObject leftPivot;
	public GameObject rightPivot;
	
	public Animation scorecardAnimation;
	public GameObject card;
	public GameObject flash;
	public GameObject extra;
	/// <summary>
	/// Seconds left before nextAction runs; at zero or below, nothing is pending.
	/// </summary>
	float countdownToAction;
	Action nextAction;
	Action showExtraTime;

	public MissedTitle missedTitle;
	
	bool paused;
	
	public void init(Match match)
	{		
		this.match = match;

		pauseButton.click += pauseButtonClick;
		MessageBus.instance.GamePaused += onPaused;

		showExtraTime += onShowExtraTime;
		
		//toggle the flash so we main ease stuff fixes
		flash.gameObject.SetActive(true);
		goalTitle.Text = StringsStore.retrieve("goal");
		flash.gameObject.SetActive(false);		
		
		leftPivot.transform.position = new Vector3(Dimensions.left, leftPivot.transform.position.y, 0f);
		rightPivot.transform.position = new Vector3(Dimensions.right, rightPivot.transform.position.y, 0f);
		
		flash.transform.position = new Vector3(0f, flash.transform.position.y, flash.transform.position.z);
		
		updateTimeAndScore();
		
		missedTitle.init();
	}
	
	void flashTimer()
	{
		extra.gameObject.SetActive(false);
		
        scorecardAnimation["TimeAttackHUD_Anim2"].speed = 1f;
        scorecardAnimation.Rewind("TimeAttackHUD_Anim2");
        scorecardAnimation.Play("TimeAttackHUD_Anim2");
	}
	
	void onShowExtraTime()
	{
		extra.transform.position = new Vector3(flash.transform.position.x, flash.transform.position.y, extra.transform.position.z);
		extra.gameObject.SetActive(true);
		// Moves extra's local position to the time label's local position over 0.35 s. flashTimer
		// is attached before the tween's first Update runs, so it fires when the tween ends.
		LinearTween.tweenPosition(extra.transform, timeLabel.transform.localPosition, 0.35f, true).onComplete += flashTimer;
    }
    
    public void playAnimation() {
        scorecardAnimation["TimeAttackHUD_Anim"].speed = 1f;
        scorecardAnimation.Rewind("TimeAttackHUD_Anim");
        scorecardAnimation.Play("TimeAttackHUD_Anim");
		
		nextAction = showExtraTime;
		countdownToAction = 1f;
    }
    
    public void showMissedTitle(Vector2 screenPosition, string text)
	{	
		missedTitle.startAnimation(screenPosition, text);
	}
    
    public void setActive(bool isActive)
	{
		gameObject.SetActive(isActive);
		
		if (isActive)
		{
			card.SetActive(false);
			flash.SetActive(false);
			extra.SetActive(false);
			missedTitle.gameObject.SetActive(false);
		}
	}
	
	void Update()
	{	
		if (countdownToAction > 0)
		{
			countdownToAction -= Time.deltaTime;
			// Fires only once per countdown, because afterwards the value stays at or below zero
			// and the outer check fails. Starting from 1 s at 60 frames per second, it fires on
			// about the 60th frame.
			if (countdownToAction <= 0f)
			{
				nextAction();
			}
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			pauseButtonClick();
		}

		updateTimeAndScore();
	}
	
	void updateTimeAndScore()
	{
		timeLabel.text = StickUtil.formatTime(match.time);
		// N0 adds group separators and drops decimals for the current culture, so 12345 shows as
		// 12,345 under en-US.
		goalsLabel.text = match.playerNumGoals.ToString("N0", CultureInfo.CurrentCulture);
		scoreLabel.text = match.playerScore.ToString("N0", CultureInfo.CurrentCulture);
	}

	void pauseButtonClick()
	{	
		if (!paused)
		{
			// Only requests a pause. The paused flag flips when the bus dispatches, including this
			// dispatch, because onPaused is subscribed.
			MessageBus.instance.dispatchGamePaused(true);
		}
	}
	
	void onPaused(bool paused)
	{
		this.paused = paused;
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
		
	}}
