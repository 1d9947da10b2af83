/*
 * Builds a scrolling list of time-attack high scores inside a Scroll child. It highlights one
 * entry, then scrolls from the top toward that entry. The Scroll pane is created fresh on each
 * init call.
 */
using UnityEngine;


using Json = System.Json;

public class HighScoreList : MonoBehaviour
{
	Scroll scrollPane;
	float sizey = 190;
	float listSizeY = 800;
	float listTop = 440;
	
	public HighScoreList()
	{
	}

	public void init(TimeAttackData[] scores, int index)
	{
		// The content is one 190-unit row per score, extending downward. For example, 5 scores
		// give a rect from y -950 to 0.
		Rect scrollRect = new Rect(-Dimensions.screenWidth * .5f, -sizey * scores.Length, Dimensions.screenWidth, sizey * scores.Length);
		Rect maskRect = new Rect(-Dimensions.screenWidth * .5f, listTop - listSizeY, Dimensions.screenWidth, listSizeY);

		scrollPane = new GameObject("scroll").AddComponent<Scroll>();
		scrollPane.transform.parent = transform;
		scrollPane.transform.localPosition = new Vector3(0, listTop, 0);

		scrollPane.init(scrollPane.gameObject, scrollRect, maskRect);			
			
		float zIdx = -.5f;
		for (int i = 0; i < scores.Length; i++)
		{
			HighScoreListItem item = MenuManager.instance.instantiateHighScoreListItem();
			// index is treated as 1-based, so index 3 highlights the row at i == 2.
			item.init(scores[i], i == index - 1);
			item.transform.parent = scrollPane.transform;
			// Each row's z goes down by 1: -0.5, -1.5, -2.5, and so on.
			item.transform.localPosition = new Vector3(0, -(i + .5f) * sizey, zIdx);
			--zIdx;
		}

		// The pane first jumps to listTop, then moves toward index * 190 + 95. For example, index
		// 3 gives 665.
		scrollPane.scrollToInstantly(0, listTop);		
		scrollPane.scrollTo(0, index * sizey + sizey / 2, 1);
	}
}
