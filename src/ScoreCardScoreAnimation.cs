/*
 * Makes the scorecard blink after a goal. score sets five ticks and an optional 0.75 s delay, and
 * picks the final background colour from the goal difference. Update waits out the delay, then on
 * every 0.1 s tick alternates between white text on black and black text on that colour. For an
 * opponent goal, it also slides the scorer alert down and back with GoKit tweens. init must run
 * first to set the colours, alert positions and hud.
 */
using System.Collections;
using UnityEngine;

public class ScoreCardScoreAnimation : MonoBehaviour 
{
	Match match;
	public TextMesh textRenderer;
	public Renderer colorRenderer;
	public Transform scorerAlert;
	public TextMesh scorerText;

	int ticks;
	float tickInterval;
	float delay;
	
	Color black;
	Color white;
	Color red;
	Color green;
	Color nextColor;
	
	Vector3 alertShowPos;
	Vector3 alertHidePos;

	float tickIntervalMax = 0.1f;
	float delayMax = 0.75f;
	bool scoreOpponent;

	bool alertShowing;
	bool textIsBlack = true;
	
	GoTweenFlow flow;
	WorldDomHUD hud;

	public void init(Match match, WorldDomHUD hud)
	{
		this.hud = hud;
		this.match = match;
		
		black = new Color(0f, 0f, 0f);
		white = new Color(1f, 1f, 1f);
		red = new Color(1f, 0f, 0f);
		green = new Color(0f, 0.8f, 0f);
		
		alertHidePos = transform.position;
		// Both alert positions are taken from this component's own transform, and the shown
		// position is 80 units lower.
		alertShowPos = alertHidePos + new Vector3(0, -80f, 0);
		
	}

	public void score(bool delayTime, bool isOpponent)
	{
		if (delayTime)
		{
			// With no delay requested, any delay still left from a previous call is kept.
			delay = delayMax;
		}
		ticks = 5;
		tickInterval = tickIntervalMax;
		
		scoreOpponent = isOpponent;

		if (match.playerNumGoals > match.opponentNumGoals)
		{
			// Green when the player leads, red when trailing, white when level.
			nextColor = green;
		}
		else if (match.playerNumGoals < match.opponentNumGoals)
		{
			nextColor = red;
		}
		else	//draw
		{
			nextColor = white;
		}
	}
	
	
	public virtual IEnumerator tweenIn()
	{
		return null;
	}
	
	public virtual IEnumerator tweenOut()
	{
		return null;
	}
	
	void showAlert()
	{
		alertShowing = true;
		Invoke("showAlertText", 0.2f);
		
		flow = new GoTweenFlow();
		// The alert moves down 0.1 s in and back at 1.2 s. Its text appears at 0.2 s and is
		// cleared at 1.2 s.
		flow.insert(0.1f, createPosTween(scorerAlert, alertShowPos));
		flow.insert(1.2f, createPosTween(scorerAlert, alertHidePos));
		flow.play();
		Invoke("hideAlertText", 1.2f);
	}
	
	void showAlertText()
	{
		// Same clock value as WorldDomHUD: with matchLength 45 and match.time 10 it is 35, or 80
		// in the second half.
		float secondsLeftForClock = hud.matchLength - match.time;
		if (hud.secondHalf)
		{
			secondsLeftForClock += hud.matchLength;
		}
		
		scorerText.text = match.matchConfig.opponentTeam.shortName + " " + StickUtil.formatTimeSeconds(secondsLeftForClock);
	}
	
	void hideAlertText()
	{
		scorerText.text = string.Empty;
		alertShowing = false;
	}

	protected GoTween createPosTween(Transform targetObject, Vector3 targetPos)
	{
		return new GoTween(targetObject, TweenHelper.TWEEN_TIME, new GoTweenConfig()
				.setEaseType(GoEaseType.QuadInOut)
				.position(targetPos, false), null);
	}
	
	void Update()
	{
		if (delay > 0)
		{
			delay -= Time.deltaTime;
		}
		else if (ticks > 0)
		{
			if (scoreOpponent)
			{
				// alertShowing stops the alert restarting on each frame while ticks remain; it
				// resets only in hideAlertText.
				if (!alertShowing)
				{
					showAlert();
				}
			}
			
			// tickInterval starts at its maximum, so the first tick fires at once. Ticks 4 and 2
			// give white on black, ticks 3 and 1 give black on colour, and tick 0 ends on black
			// text over the colour.
			if (tickInterval < tickIntervalMax)
			{
				tickInterval += Time.deltaTime;
			}
			else if (tickInterval >= tickIntervalMax)
			{
				ticks--;
				tickInterval = 0f;
		
				if (ticks == 0)
				{	
					textIsBlack = true;
					textRenderer.color = black;
					colorRenderer.material.color = nextColor;
					
				}
				else if (textIsBlack) 
				{
					textIsBlack = false;
					textRenderer.color = white;
					colorRenderer.material.color = black;
				}
				else
				{
					textIsBlack = true;
					textRenderer.color = black;
					colorRenderer.material.color = nextColor;
				}
			}
		}	
	}
}
