/*
 * Shows a friend's name, flag and follow state. The follow button is live only for users not yet
 * followed.
 */
using UnityEngine;

public class FriendListItem : MonoBehaviour {
	
	public TextMesh username;
	public FlagRenderer flag;

	public TextMesh followTitle;
	public Button followButton;

	UserData userData;

	public void init(UserData userData, Rect viewRect) {
		this.userData = userData;
		username.text = userData.displayName;
		flag.init(userData.country, viewRect);

		followTitle.text = StringsStore.retrieve("following");
		followButton.setText(StringsStore.retrieve("findFollow"));

		if(userData.following) {
			followTitle.gameObject.SetActive(true);
			followButton.gameObject.SetActive(false);
		} else {
			followTitle.gameObject.SetActive(false);
			followButton.gameObject.SetActive(true);
			followButton.click += onFollowButtonClicked;
		}
	}

	void onFollowButtonClicked() {
		int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
		string[] playerIds = new string[]{userData.playerId};
		GarteNoLogin login = new GarteNoLogin();
		// The request sends the stored player id and the friend's id as a one element array. The
		// row switches to following right after the call and uses no result from it.
		login.followFriend(playerId, playerIds);

		followTitle.gameObject.SetActive(true);
		followButton.gameObject.SetActive(false);
	}
}
