/*
 * Builds the world domination friend score list with rows 177 apart under one scroll pane. The row
 * prefab source is chosen by inMenus, and clear destroys the pane together with its rows.
 */
using UnityEngine;

public class WorldDomFriendList : MonoBehaviour {
	
	Scroll scrollPane;

	public GameObject noFriendsPane;
	
	public GameObject fade;

	float sizey=177f;
	float listSizeY = 800f;

	float listTop = 600f;

	public void init(WorldDomScoreData[] scores, bool inMenus) {
		
		// With no scores the no friends pane shows instead of the fade, so the two never show
		// together.
		noFriendsPane.SetActive(scores.Length == 0);
		fade.SetActive(!(scores.Length == 0));
		
		Rect viewRect = new Rect(-Dimensions.screenWidth*0.5f, -sizey*scores.Length, Dimensions.screenWidth, sizey*scores.Length);
		Rect critPointsClipZone = new Rect(-Dimensions.screenWidth*.5f, listTop-listSizeY, Dimensions.screenWidth, listSizeY);
		
		scrollPane = new GameObject("scroll").AddComponent<Scroll>();
		scrollPane.transform.parent = transform;
		scrollPane.transform.localPosition = new Vector3(0f,listTop,0f);
		scrollPane.init(scrollPane.gameObject, viewRect, critPointsClipZone);
		
		string playerId = SettingsStore.retrieveSetting<string>(SettingsIds.playerId);

		for(int i=0;i<scores.Length;i++){
			WorldDomFriendListItem item = inMenus ? MenuManager.instance.instantiateWorldDomFriendListItem() : EntityManager.instance.instantiateWorldDomFriendListItem();
			// Rows whose player id, as a string, equals the stored player id are drawn as the
			// player's own.
			item.init(scores[i], scores[i].playerId.ToString() == playerId, critPointsClipZone);
			item.transform.parent = scrollPane.transform;
			item.transform.localPosition = new Vector3(0f, -(i+0.5f)*sizey,-0.5f);
		}		
	}
	
	public void clear() {
		Destroy(scrollPane.gameObject);
	}
}
