/*
 * Shows three ranking boards (this week, last week and all time) side by side along X, one screen
 * width of 1536 apart, inside a container created in init. Only the this-week board links to the
 * other two, and each of those links only back, so every switch slides two boards at once between
 * the fixed slots pos0, pos1 and pos2. currentFanChallengeBox tracks the board in the centre slot
 * so that tweenOut removes the visible one, and score data for all three boards is requested only
 * after tweenIn finishes.
 */
using System.Collections;
using UnityEngine;

public class WorldDomRankingMenu : Menu 
{
	const float speed = 2500;
	const float sizex = 1536;
	/// <summary>
	/// pos0 is left of the screen, pos1 is centred and pos2 is to the right; last week starts at
	/// pos0, this week at pos1 and all time at pos2.
	/// </summary>
	readonly Vector3 pos0 = new Vector3(-sizex,0,0);
	readonly Vector3 pos1 = new Vector3(0,0,0);
	readonly Vector3 pos2 = new Vector3(sizex,0,0);

	WorldDomRankingMenuThisWeek fanChallengeBoxThisWeek;
	WorldDomRankingMenuLastWeek fanChallengeBoxLastWeek;
	WorldDomRankingMenuAllTime fanChallengeBoxAllTime;
	
	/// <summary>
	/// Board in the centre slot; each click handler updates it before the slide starts, so a
	/// tweenOut called mid-slide targets the incoming board.
	/// </summary>
	WorldDomRankingMenuBox currentFanChallengeBox;
	
	Transform container;

	public Transform title;
	
	Vector3 titlePos;
	Vector3 backPos;

	/// <summary>
	/// Each board is created, placed in its slot, parented to the container and initialised before
	/// its buttons are wired, and the title and back positions are recorded for tweenIn.
	/// </summary>
	public override void init ()
	{
		base.init ();

		// All three boards are parented under one new container object; the boards and the
		// container are created as separate objects and destroyed explicitly in OnDestroy.
		container = new GameObject("Container").transform;
		
		fanChallengeBoxThisWeek = MenuManager.instance.instantiateWorldDomRankingMenuThisWeek();
		fanChallengeBoxThisWeek.transform.position = pos1;
		fanChallengeBoxThisWeek.transform.parent = container;
		fanChallengeBoxThisWeek.init ();
		backButton.click += onBackButtonClicked;
		
		fanChallengeBoxLastWeek = MenuManager.instance.instantiateWorldDomRankingMenuLastWeek();
		fanChallengeBoxLastWeek.transform.position = pos0;
		fanChallengeBoxLastWeek.transform.parent = container;
		fanChallengeBoxLastWeek.init ();

		fanChallengeBoxAllTime = MenuManager.instance.instantiateWorldDomRankingMenuAllTime();
		fanChallengeBoxAllTime.transform.position = pos2;
		fanChallengeBoxAllTime.transform.parent = container;
		fanChallengeBoxAllTime.init ();

		fanChallengeBoxThisWeek.onLastWeekButtonClick += onLastWeekButtonClicked;
		fanChallengeBoxThisWeek.onAllTimeButtonClick += onAllTimeButtonClicked;

		fanChallengeBoxLastWeek.onThisWeekButtonClick += onLastWeekThisWeekButtonClicked;

		fanChallengeBoxAllTime.onThisWeekButtonClick += onAllTimeThisWeekButtonClicked;
		
		titlePos = title.position;
		backPos = backButton.transform.position;
		
		currentFanChallengeBox = fanChallengeBoxThisWeek;
	}
	
	/// <summary>
	/// Slides last week from pos0 into the centre and moves this week out to pos2.
	/// </summary>
	void onLastWeekButtonClicked () {
		currentFanChallengeBox = fanChallengeBoxLastWeek;
		
		StartCoroutine(tweenLastWeekIn());
	}

	/// <summary>
	/// Slides this week out to pos0 and moves all time from pos2 into the centre.
	/// </summary>
	void onAllTimeButtonClicked () {
		currentFanChallengeBox = fanChallengeBoxAllTime;
		
		StartCoroutine(tweenAllTimeIn());
	}

	/// <summary>
	/// Reverses onLastWeekButtonClicked: last week returns to pos0 and this week to the centre.
	/// </summary>
	void onLastWeekThisWeekButtonClicked () {
		currentFanChallengeBox = fanChallengeBoxThisWeek;
		
		StartCoroutine(tweenLastWeekOut());
	}
	
	/// <summary>
	/// Reverses onAllTimeButtonClicked: this week returns to the centre and all time to pos2.
	/// </summary>
	void onAllTimeThisWeekButtonClicked () {
		currentFanChallengeBox = fanChallengeBoxThisWeek;
		
		StartCoroutine(tweenAllTimeOut());
	}
	
	void onBackButtonClicked () {
		App.instance.tweenBack();
	}

	/// <summary>
	/// The boards and their container are destroyed before the base teardown runs.
	/// </summary>
	protected override void OnDestroy ()
	{
		GameObject.Destroy(fanChallengeBoxThisWeek.gameObject);
		GameObject.Destroy(fanChallengeBoxLastWeek.gameObject);
		GameObject.Destroy(fanChallengeBoxAllTime.gameObject);
		GameObject.Destroy(container.gameObject);
		
		base.OnDestroy ();
	}

	#region Tweening

	/// <summary>
	/// The this-week board's own tween runs alongside and is not awaited. The title and back button
	/// start at the left edge and slide in at 0.25 and 0.15, and retrieveData runs only once the
	/// flow completes.
	/// </summary>
	public override IEnumerator tweenIn ()
	{
		App.instance.showBanner ();
		
		tweening = true;

		StartCoroutine(fanChallengeBoxThisWeek.tweenIn());
    
		title.position = TweenHelper.getTargetPosition (title.position,TweenHelper.instance.left,TweenHelper.TargetType.JUST_X);
		backButton.transform.position = TweenHelper.getTargetPosition (backButton.transform.position,TweenHelper.instance.left,TweenHelper.TargetType.JUST_X);
		
		var flow = new GoTweenFlow();
		flow.insert (0.15f, createPosTween(backButton.transform,backPos));
		flow.insert (0.25f, createPosTween(title,titlePos));
		
		flow.play();
		
		while (flow.state != GoTweenState.Complete) {
			yield return null;
		}
		
		flow.destroy();
		
		tweening =  false;
		
		retrieveData();
	}
	
	/// <summary>
	/// Slides out whichever board is centred without waiting for it; meanwhile the title leaves at
	/// 0 and the back button at 0.25.
	/// </summary>
	public override IEnumerator tweenOut ()
	{
		tweening = true;
		
		StartCoroutine(currentFanChallengeBox.tweenOut());
		
		var flow = new GoTweenFlow();
		flow.insert (0f, createPosTween(title,TweenHelper.getTargetPosition (title.position,TweenHelper.instance.left,TweenHelper.TargetType.JUST_X)));
		flow.insert (0.25f, createPosTween(backButton.transform,TweenHelper.getTargetPosition (backButton.transform.position,TweenHelper.instance.left,TweenHelper.TargetType.JUST_X)));
		
		flow.play();
		
		while (flow.state != GoTweenState.Complete) {
			yield return null;
		}
		
		flow.destroy();
		
		tweening = false;
	}

	/// <summary>
	/// Both moves start at 0 and run together; the coroutine ends once the flow completes, and the
	/// three slides below work the same way.
	/// </summary>
	public IEnumerator tweenLastWeekIn ()
	{
		var flow = new GoTweenFlow();
		flow.insert (0f, createPosTween(fanChallengeBoxLastWeek.transform,pos1));
		flow.insert (0f, createPosTween(fanChallengeBoxThisWeek.transform,pos2));
		
		flow.play();
		
		while (flow.state != GoTweenState.Complete) {
			yield return null;
		}
		
		flow.destroy();
	}

	public IEnumerator tweenLastWeekOut ()
	{
		var flow = new GoTweenFlow();
		flow.insert (0f, createPosTween(fanChallengeBoxLastWeek.transform,pos0));
		flow.insert (0f, createPosTween(fanChallengeBoxThisWeek.transform,pos1));
		
		flow.play();
		
		while (flow.state != GoTweenState.Complete) {
			yield return null;
		}
		
		flow.destroy();
	}

	public IEnumerator tweenAllTimeIn ()
	{
		var flow = new GoTweenFlow();
		flow.insert (0f, createPosTween(fanChallengeBoxThisWeek.transform,pos0));
		flow.insert (0f, createPosTween(fanChallengeBoxAllTime.transform,pos1));
		
		flow.play();
		
		while (flow.state != GoTweenState.Complete) {
			yield return null;
		}
		
		flow.destroy();
	}
	
	public IEnumerator tweenAllTimeOut ()
	{
		var flow = new GoTweenFlow();
		flow.insert (0f, createPosTween(fanChallengeBoxThisWeek.transform,pos1));
		flow.insert (0f, createPosTween(fanChallengeBoxAllTime.transform,pos2));
		
		flow.play();
		
		while (flow.state != GoTweenState.Complete) {
			yield return null;
		}
		
		flow.destroy();
	}

	#endregion

	/// <summary>
	/// All three boards request their scores together, not only the visible one.
	/// </summary>
	void retrieveData ()
	{
		fanChallengeBoxThisWeek.retrieveScoreData ();
		fanChallengeBoxLastWeek.retrieveScoreData ();
		fanChallengeBoxAllTime.retrieveScoreData ();
	}
}
