/*
 * End-of-match screen that shows both teams' scores, a won or lost title and up to three stars,
 * then slides everything away and calls onComplete. init fills the labels, sets the first
 * countdown and starts tweenIn, which slides the score panels in from the screen edges. Update
 * then reveals one star every starDelay seconds, and once all are shown it waits time seconds
 * before starting tweenOut. The panel positions captured in init are the targets tweenIn returns
 * the panels to.
 */
using System;
using UnityEngine;
using System.Collections;

public class WorldDomEndGameOverlay : Overlay
{
	public Action onComplete;
	public CCText dominatedTitle;
	public CCText lostTitle;
	public CCText playerNumGoalsLabel;
	public CCText opponentNumGoalsLabel;

	public WorldDomItemStar[] stars;

	private float timeCounter;

	private int numStars;
	private int starsShowing;

	public Transform ResultsSection;
	public Transform PlayerScoreSection;
	public Transform OpponentScoreSection;
	private Vector3 PlayerScoreSectionPos;
	private Vector3 OpponentScoreSectionPos;

	/// <summary>
	/// Pause after the last star, or before leaving when no star is won.
	/// </summary>
	private const float	time		= 3f;		// 3 sec
	private const float starDelay = 0.5f;

	private const float waitOnResultForSeconds = 0.5f;

	/// <summary>
	/// If either label exceeds 12 characters, both labels use the smaller scale, so the two scores
	/// always match in size.
	/// </summary>
	private static readonly int sMaxTextLengthForBigFont = 12;
	private static readonly float sSmallFontScaling = 150f;
	private static readonly float sBigFontScaling = 200f;

	public void init(Match match, int numStars)
	{
		this.numStars = numStars;
		playerNumGoalsLabel.Text = StringsStore.retrieve(match.matchConfig.playerTeam.id) + " " + match.playerNumGoals.ToString();
		opponentNumGoalsLabel.Text = StringsStore.retrieve(match.matchConfig.opponentTeam.id) + " " + match.opponentNumGoals.ToString();

		float scaling = sBigFontScaling;
		if (playerNumGoalsLabel.Text.Length > sMaxTextLengthForBigFont || opponentNumGoalsLabel.Text.Length > sMaxTextLengthForBigFont)
		{
			scaling = sSmallFontScaling;
		}
		this.playerNumGoalsLabel.transform.localScale = new Vector3(scaling, scaling, 1f);
		this.opponentNumGoalsLabel.transform.localScale = new Vector3(scaling, scaling, 1f);

		if (numStars > 0)
		{
			dominatedTitle.Text = StringsStore.retrieve("dominated");
			lostTitle.gameObject.SetActive(false);
		}
		else
		{
			lostTitle.Text = StringsStore.retrieve("endWDLost1");
			dominatedTitle.gameObject.SetActive(false);
		}

		// Assumes exactly three star slots; stars are visible only on a win and all start switched
		// off, for Update to switch on one by one.
		for (int i = 0; i < 3; ++i)
		{
			stars[i].gameObject.SetActive(numStars > 0);
			stars[i].enable(false);
		}

		if (numStars > 0)
		{
			timeCounter = starDelay;
		}
		else
		{
			timeCounter = time;
		}

		PlayerScoreSectionPos = PlayerScoreSection.position;
		OpponentScoreSectionPos = OpponentScoreSection.position;

		StartCoroutine(tweenIn());
	}

	/// <summary>
	/// Worked trace for numStars = 2: star 0 appears after 0.5 s, star 1 after another 0.5 s, then
	/// tweenOut starts 3 s later. With numStars = 0, tweenOut starts after 3 s. Time is added to
	/// the counter rather than assigned, so the overshoot of a frame carries into the next wait.
	/// </summary>
	private void Update()
	{
		if (timeCounter > 0f)
		{
			timeCounter -= Time.deltaTime;
		}
		else
		{
			if (starsShowing < numStars)
			{
				stars[starsShowing].enable(true);
				AudioManager.instance.play(AudioIds.Dominated);
				starsShowing++;
			}
			else
			{
				this.StartCoroutine(tweenOut());
			}

			if (starsShowing == numStars)
			{
				timeCounter += time;
			}
			else
			{
				timeCounter += starDelay;
			}
		}
	}

	private IEnumerator tweenIn()
	{
		// Moves the panels to the screen edges (player right, opponent left) before the wait, so
		// they can slide back to the positions saved in init.
		PlayerScoreSection.position = TweenHelper.getTargetPosition(PlayerScoreSection.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		OpponentScoreSection.position = TweenHelper.getTargetPosition(OpponentScoreSection.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);

		yield return new WaitForSeconds(waitOnResultForSeconds);

		GoTweenFlow flow = new GoTweenFlow();

		flow = new GoTweenFlow();
		flow.insert(0f, createPosTween(PlayerScoreSection, PlayerScoreSectionPos));
		flow.insert(0f, createPosTween(OpponentScoreSection, OpponentScoreSectionPos));

		flow.play();

		// Polls each frame until both tweens finish, then destroys the flow.
		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}

		flow.destroy();
	}

	/// <summary>
	/// Sends the panels to the opposite edges and the results section upward; onComplete fires only
	/// after all three tweens finish.
	/// </summary>
	private IEnumerator tweenOut()
	{
		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0f, createPosTween(PlayerScoreSection, TweenHelper.getTargetPosition(PlayerScoreSection.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0f, createPosTween(OpponentScoreSection, TweenHelper.getTargetPosition(OpponentScoreSection.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert(0f, createPosTween(ResultsSection, TweenHelper.getTargetPosition(ResultsSection.position, TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y)));

		flow.play();

		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}

		flow.destroy();

		if (onComplete != null)
		{
			onComplete();
		}
	}
}
