using UnityEngine;
using System.Collections;

/// <summary>
/// Avatar picker, shown on the first entry to time attack or fan challenge and from the avatar
/// button. Avatar i shows the built-in avatar AvatarMapper names for id i + 1, in the fan team's
/// shirt in fan challenge. A pick is stored, sent with the profile, and App carries on into the mode.
/// </summary>
public class SelectAvatarMenu : Menu
{
	public Transform avatarBox;
	public AvatarShow[] avatars;

	bool isFanChallenge;
	Vector3 avatarBoxPos;

	public void init(bool isFanChallenge)
	{
		base.init();
		this.isFanChallenge = isFanChallenge;
		FanTeam team = isFanChallenge ? SettingsStore.retrieveFanTeam() : null;

		for (int i = 0; i < avatars.Length; i++)
		{
			string avatarName = AvatarMapper.GetAvatarNameForId(i + 1);
			avatars[i].setNotPlayer();
			avatars[i].setFanTeam(team);
			avatars[i].showAvatar(avatarName);
			avatars[i].GetComponent<Button>().click += delegate { onAvatarClicked(avatarName); };
		}

		backButton.click += onBackButtonClicked;
		avatarBoxPos = avatarBox.position;
	}

	void onAvatarClicked(string avatarName)
	{
		if (!tweening)
		{
			SettingsStore.storeSetting(SettingsIds.avatarImageSelected, avatarName);
			SettingsStore.storeSetting(SettingsIds.avatarSelected, avatarName);
			int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
			string country = SettingsStore.retrieveSetting<string>(SettingsIds.country);
			new GarteNoLogin().sendUpdateProfile(playerId, country, avatarName);
			StartCoroutine(avatarPickedCR());
		}
	}

	IEnumerator avatarPickedCR()
	{
		yield return StartCoroutine(tweenOut());
		App.instance.avatarSelectionDone(isFanChallenge);
	}

	void onBackButtonClicked()
	{
		if (!tweening)
		{
			App.instance.tweenBack();
		}
	}

	public override IEnumerator tweenIn()
	{
		tweening = true;
		avatarBox.position = TweenHelper.getTargetPosition(avatarBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);

		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0, createPosTween(avatarBox, avatarBoxPos));
		flow.play();
		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		flow.destroy();

		tweening = false;
	}

	public override IEnumerator tweenOut()
	{
		tweening = true;

		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0, createPosTween(avatarBox, TweenHelper.getTargetPosition(avatarBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.play();
		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		flow.destroy();

		tweening = false;
	}
}
