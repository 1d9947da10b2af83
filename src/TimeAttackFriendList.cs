/*
 * Builds a scrollable time attack score list, taking row prefabs from the menu manager or the
 * entity manager depending on inMenus. clear removes the list by destroying the scroll pane the
 * rows hang under.
 */
using UnityEngine;

public class TimeAttackFriendList : MonoBehaviour {

	Scroll scrollPane;
	
	float sizey=177f;
	float listSizeY = 800f;

	float listTop = 600f;

	public GameObject fade;

	public void init(TimeAttackScoreData[] scores, bool inMenus) {

		// The fade shows only when there is at least one score.
		fade.SetActive(!(scores.Length == 0));

		Rect viewRect = new Rect(-Dimensions.screenWidth*0.5f, -sizey*scores.Length, Dimensions.screenWidth, sizey*scores.Length);
		Rect critPointsClipZone = new Rect(-Dimensions.screenWidth*.5f, listTop-listSizeY, Dimensions.screenWidth, listSizeY);
		
		scrollPane = new GameObject("scroll").AddComponent<Scroll>();
		scrollPane.transform.parent = transform;
		scrollPane.transform.localPosition = new Vector3(0f,listTop,0f);
		scrollPane.init(scrollPane.gameObject, viewRect, critPointsClipZone);

		string playerId = SettingsStore.retrieveSetting<string>(SettingsIds.playerId);

		for(int i=0;i<scores.Length;i++){
			TimeAttackFriendListItem item = inMenus ? MenuManager.instance.instantiateTimeAttackFriendListItem() : EntityManager.instance.instantiateTimeAttackFriendListItem();
			// A row counts as the player's own when its id, turned into a string, equals the
			// stored player id.
			item.init(scores[i], scores[i].playerId.ToString() == playerId, critPointsClipZone);
			item.transform.parent = scrollPane.transform;
			item.transform.localPosition = new Vector3(0f, -(i+0.5f)*sizey,-0.5f);
		}	
	}

	public void clear() {
		Destroy(scrollPane.gameObject);
	}
}
