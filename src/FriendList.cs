/*
 * Builds a scrollable list of friend rows from user data and tears it down again. init clears any
 * earlier list first. clearList destroys the rows and the scroll pane and hides the fade overlay.
 */
using UnityEngine;

public class FriendList : MonoBehaviour {

	public GameObject fadeOverlay;

	Scroll scrollPane;

	GameObject[] items;
	
	float sizey=177f;
	float listSizeY = 800f;

	float listTop = 600f;

	public void init(UserData[] users) {
		if(items != null) {
			// Old rows and their scroll pane are destroyed before rebuilding so they don't pile up.
			clearList();
		}

		items = new GameObject[users.Length];

		// The view is 177 units tall per user, while the clip zone is a fixed window 800 high,
		// from y 600 down to -200.
		Rect viewRect = new Rect(-Dimensions.screenWidth*0.5f, -sizey*users.Length, Dimensions.screenWidth, sizey*users.Length);
		Rect critPointsClipZone = new Rect(-Dimensions.screenWidth*.5f, listTop-listSizeY, Dimensions.screenWidth, listSizeY);

		scrollPane = new GameObject("scroll").AddComponent<Scroll>();
		scrollPane.transform.parent = transform;
		scrollPane.transform.localPosition = new Vector3(0f,listTop,0f);
		scrollPane.init(scrollPane.gameObject, viewRect, critPointsClipZone);
	
		for(int i=0;i<users.Length;i++){
			FriendListItem item = MenuManager.instance.instantiateFriendListItem();
			item.init(users[i], critPointsClipZone);
			item.transform.parent = scrollPane.transform;
			// Row i is centred at -(i + 0.5) * 177, so the third row sits 442.5 below the pane
			// top.
			item.transform.localPosition = new Vector3(0f, -(i+0.5f)*sizey,-0.5f);
			items[i]=item.gameObject;
		}
	
		if(fadeOverlay) {
			fadeOverlay.SetActive(true);
		}
	}

	public void clearList() {
		if(items != null) {
			for(int i=0;i<items.Length;i++){
				Destroy(items[i].gameObject);
			}
			items = null;
		}

		if(scrollPane != null) {
			Destroy(scrollPane.gameObject);
		}

		if(fadeOverlay) {
			fadeOverlay.SetActive(false);
		}
	}
}
