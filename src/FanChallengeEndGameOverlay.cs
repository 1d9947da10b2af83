/*
 * Plays the full-time results sequence and then hands control back through onComplete. Awake
 * caches where the two score objects sit, so init must run after Awake. init fills in the score
 * labels, picks a font scale and starts tweenIn. tweenIn slides the full-time text away, brings
 * the scores back to their cached positions, holds them, and then chains into tweenOut. tweenOut
 * slides the scores off to the left and calls MoveOn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FanChallengeEndGameOverlay : Overlay
{
	public Action onComplete;

	public CCText playerResult;

	public CCText opponentResult;

	public CCText fullTime;

	public GameObject fullTimeTextObject;

	public GameObject playerScoreTextObject;

	public GameObject opponentScoreTextObject;

	/// <summary>
	/// The on-screen resting position from Awake, which tweenIn uses as its destination after it
	/// has moved the object off-screen.
	/// </summary>
	private Vector3 playerScoreTextObjectPos;

	private Vector3 opponentScoreTextObjectPos;

	private readonly float displayTime = 3f;
	
	/// <summary>
	/// This value is never assigned here, so it stays 0 and the scores follow the full-time text at
	/// once.
	/// </summary>
	private float delayBeforeScoresForSeconds;

	private float waitOnFullTimeForSeconds = 1f;

	/// <summary>
	/// A label longer than this many characters switches both labels to the small scale.
	/// </summary>
	private static readonly int sMaxTextLengthForBigFont = 12;

	private static readonly float sSmallFontScaling = 110f;

	private static readonly float sBigFontScaling = 200f;

	public void Awake()
	{
		// These are read before init and tweenIn move the objects, so they hold the layout
		// positions.
		this.playerScoreTextObjectPos = this.playerScoreTextObject.transform.position;
		this.opponentScoreTextObjectPos = this.opponentScoreTextObject.transform.position;
	}

	public void init(Match match)
	{
		playerResult.Text = match.matchConfig.playerTeam.name.ToUpper() + " " + match.playerNumGoals;
		opponentResult.Text = match.matchConfig.opponentTeam.name.ToUpper() + " " + match.opponentNumGoals;
		this.fullTime.Text = StringsStore.retrieve("fullTime");
		// Both labels share one scale. For example, "SPAIN 2" has 7 characters and keeps 200,
		// while "NETHERLANDS 1" has 13 and drops both labels to 110.
		float fontScaling = sBigFontScaling;
		if (this.playerResult.Text.Length > sMaxTextLengthForBigFont || this.opponentResult.Text.Length > sMaxTextLengthForBigFont)
		{
			fontScaling = sSmallFontScaling;
		}
		this.playerResult.transform.localScale = new Vector3(fontScaling, fontScaling, 1f);
		this.opponentResult.transform.localScale = new Vector3(fontScaling, fontScaling, 1f);
		StartCoroutine(tweenIn());
	}

	private void MoveOn()
	{
		// onComplete has to be assigned before the tween sequence finishes.
		this.onComplete();
	}

	public IEnumerator tweenIn()
	{
		// Both score objects are moved to the right edge, keeping their y and z, so they can later
		// slide back in.
		this.playerScoreTextObject.transform.position = TweenHelper.getTargetPosition(this.playerScoreTextObject.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		this.opponentScoreTextObject.transform.position = TweenHelper.getTargetPosition(this.opponentScoreTextObject.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		yield return new WaitForSeconds(this.waitOnFullTimeForSeconds);
		var flow = new GoTweenFlow();
		// The full-time text slides out to the left edge while the scores are still hidden.
		flow.insert(0f, createPosTween(this.fullTimeTextObject.transform, TweenHelper.getTargetPosition(this.fullTimeTextObject.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.play();
		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		flow.destroy();
		yield return new WaitForSeconds(this.delayBeforeScoresForSeconds);
		flow = new GoTweenFlow();
		flow.insert(0f, createPosTween(this.playerScoreTextObject.transform, this.playerScoreTextObjectPos));
		// Both tweens are inserted at time 0, so the two scores move in together.
		flow.insert(0f, createPosTween(this.opponentScoreTextObject.transform, this.opponentScoreTextObjectPos));
		flow.play();
		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		flow.destroy();
		yield return new WaitForSeconds(this.displayTime);
		// Waiting on tweenOut keeps tweenIn running until MoveOn has been called.
		yield return StartCoroutine(tweenOut());
	}

	public IEnumerator tweenOut()
	{
		var flow = new GoTweenFlow();
		flow.insert(0f, createPosTween(this.playerScoreTextObject.transform, TweenHelper.getTargetPosition(this.playerScoreTextObject.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0f, createPosTween(this.opponentScoreTextObject.transform, TweenHelper.getTargetPosition(this.opponentScoreTextObject.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.play();
		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		flow.destroy();
		MoveOn();
	}
}
