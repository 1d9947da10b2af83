/*
 * Drives one match tile on the world domination map. init fills the score label, stars and
 * dominated title from the stored result, and wires the play button to raise onClick with the
 * match. With transition set, Update reveals these in order after a delay: the title slides into
 * place, then one star appears per starDelay, then transitionComplete fires once. unFade fades the
 * overlay out while the opponent sprite fades in, then raises onFadeComplete.
 */
using UnityEngine;
using System;

public class WorldDomTile : MonoBehaviour {
	public Action<MatchData> onClick;
	public Action 						onFadeComplete;
	public WorldDomItemStar[] stars;
	public CCText dominatedTitle;
	public Transform dominatedStartPosition;
	public CCText scoreLabel;
	public AudioSource dominatedSound;
	public FlagRenderer flag;
	public SpriteRenderer fade;
	public SpriteRenderer player;
	public Button playButton;
	
	private readonly float starDelay = 0.5f;
	private readonly float timeAfterComplete = 0.25f;
	private MatchData matchData;
	public Action<WorldDomTile> transitionComplete;
	private bool transition = false;
	private float timeCounter = 0;
	private int numStars;
	private int starsShowing = 0;
	private Vector3 dominatedPositionIncrement;
	private Vector3 dominatedTargetPosition;
	private bool dominatedSoundPlayed;
	private bool isMuted;
	private bool unFading;
	private float fadeTimer = 0.0f;
	private float fadeTimerMax = 1.75f;
	
	public void init(MatchData data, bool isUnlocked, bool isNext, bool transition) {
		this.transition = transition;
		matchData = data;
		isMuted = SettingsStore.retrieveSetting<bool>(SettingsIds.isMuted);
		WorldDomScoreData score = ProgressStore.retrieveWorldDomById(matchData.matchId);
		numStars = score.stars;
		TeamConfig opposition = TeamsStore.retrieveTeamById(data.teamId);
		if (isUnlocked) {
			TeamConfig playerTeam = TeamsStore.retrieveTeamById(SettingsStore.retrieveSetting<string>(SettingsIds.country));
			// A score whose id is null gets the fixture text instead of goals, stars or a title.
			if (score.id == null) {
				scoreLabel.Text = playerTeam.shortName + " " + StringsStore.retrieve("vs") + " " + opposition.shortName;
			} else {
				scoreLabel.Text = playerTeam.shortName + " " + score.playerGoals + "-" + score.opponentGoals + " " + opposition.shortName;
				// Assumes at least three stars. During a transition every star starts off so
				// Update can reveal them one by one; otherwise the first score.stars light up at
				// once.
				for(int i = 0; i < 3; i++) {
					stars[i].enable(transition == true ? false : i < score.stars ? true : false);	
				}
				if (score.won) {
					dominatedTitle.Text = StringsStore.retrieve("dominated");
				}
			}
			// Only unlocked tiles respond to the play button.
			playButton.click += playButtonClicked;
		} 
		if (isNext == true) {
			// The next opponent's sprite starts fully transparent; unFade or disableFade make it
			// visible.
			player.sprite = Resources.Load<Sprite>("Menus/StickyTeamTextures/40_Sticky_" + opposition.shortName + "_hd");
			player.color = new Color(player.color.r, player.color.g, player.color.b, 0f);
		}
		flag.init(matchData.teamId);
		if (transition == true) {
			// Initial wait of 0.5 × 2.5 = 1.25 s before the title appears.
			timeCounter = starDelay*2.5f;
			dominatedTitle.gameObject.SetActive(false);
			// A velocity that covers the start-to-target distance in starDelay/5 = 0.1 s; Update
			// adds it scaled by frame time.
			dominatedPositionIncrement = (dominatedTitle.transform.localPosition - dominatedStartPosition.localPosition)/(starDelay/5);
			dominatedTargetPosition = dominatedTitle.transform.localPosition;
		}
	}
	
	public void init(MatchData data, bool isUnlocked, bool isNext) {
		init(data, isUnlocked, isNext, false);
	}
	
	void Update() {
		if(unFading) {
			fadeTimer -= Time.deltaTime;
			fade.color = new Color(fade.color.r, fade.color.g, fade.color.b, fadeTimer / fadeTimerMax);
			player.color = new Color(player.color.r, player.color.g, player.color.b, 1f - fadeTimer / fadeTimerMax);
			// Stops once the ratio is 0.01 or below, so the final alphas can sit just off 0 and 1.
			if (fadeTimer / fadeTimerMax <= 0.01f) {
				unFading = false;
				if(onFadeComplete != null)
					onFadeComplete();
			}
		}
		if (transition == true) {
			if (dominatedTitle.gameObject.activeSelf) {
				// The title moves only while it is above its target. Once it reaches or passes the
				// target, it is snapped there and the sound plays a single time.
				if ((dominatedTitle.transform.localPosition - dominatedTargetPosition).y > 0) {
					dominatedTitle.transform.localPosition += dominatedPositionIncrement*Time.deltaTime;
				} else {
					if (!dominatedSoundPlayed) {
						dominatedTitle.transform.localPosition = dominatedTargetPosition;
						if (isMuted == false) 	dominatedSound.Play();
						dominatedSoundPlayed = true;
					}
				}
			}
			if (timeCounter > 0) {
				timeCounter -= Time.deltaTime;
			} else {
				// On the first expiry the title appears at its start position, and one starDelay
				// passes before any star.
				if (!dominatedTitle.gameObject.activeSelf) {
					dominatedTitle.gameObject.SetActive(true);
					dominatedTitle.transform.localPosition = dominatedStartPosition.localPosition;
					timeCounter = starDelay;
				} else {
					// Each later expiry shows one more star with a sound, up to the stored count.
					// After that, transitionComplete fires and is cleared so it runs only once.
					if (starsShowing < numStars) {
						stars[starsShowing].enable(true);
						if (isMuted == false) 	dominatedSound.Play();	
						starsShowing++;
					} else {
						if (transitionComplete != null) {
							transitionComplete(this);
							transitionComplete = null;
						}
					}
				}
				// Re-arms the timer: 0.25 s once all stars show, 0.5 s otherwise. Adding keeps any
				// overshoot from the last frame.
				if (starsShowing == numStars) {
					timeCounter += timeAfterComplete;
				} else {
					timeCounter += starDelay;
				}
			}
		}
	}
	
	/// <summary>
	/// Update counts fadeTimer down from 1.75 s, driving both alphas.
	/// </summary>
	public void unFade() {
		unFading = true;
		fadeTimer = fadeTimerMax;
	}
	
	/// <summary>
	/// Skips the fade: hides the overlay and shows the opponent sprite at full opacity.
	/// </summary>
	public void disableFade() {
		fade.gameObject.SetActive(false);
		player.color = new Color(player.color.r, player.color.g, player.color.b, 1f);
	}
	
	void playButtonClicked() {
		if(onClick != null)
			onClick(matchData);
	}
	public void updateData () {
	}
	
}
