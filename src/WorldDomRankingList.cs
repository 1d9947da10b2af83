/*
 * Builds a scrolling list of fan-challenge (world domination) rankings inside a Scroll child,
 * highlights one entry, and scrolls from the top toward it. Each item also receives the mask rect.
 */
using UnityEngine;


using Json = System.Json;

public class WorldDomRankingList : MonoBehaviour
{
	Scroll scrollPane;
	float sizey = 177;
	float listSizeY = 700;
	float listTop = 500;

	public WorldDomRankingList()
	{
	}	

	public void init(FanChallengeScoreData[] scores, int index)
	{
		// The content is one 177-unit row per score, extending downward. For example, 4 scores
		// give a rect from y -708 to 0.
		Rect scrollRect = new Rect(-Dimensions.screenWidth * .5f, -sizey * scores.Length, Dimensions.screenWidth, sizey * scores.Length);
		Rect maskRect = new Rect(-Dimensions.screenWidth * .5f, listTop - listSizeY, Dimensions.screenWidth, listSizeY);

		scrollPane = new GameObject("scroll").AddComponent<Scroll>();
		scrollPane.transform.parent = transform;
		scrollPane.transform.localPosition = new Vector3(0, listTop, 0);

		scrollPane.init(scrollPane.gameObject, scrollRect, maskRect);
		
		for (int i = 0; i < scores.Length; i++)
		{
			FanChallengeListItem item = MenuManager.instance.instantiateFanChallengeListItem();
			// index is treated as 1-based, so index 1 highlights the first row.
			item.init(scores[i], i == index - 1, maskRect);
			item.transform.parent = scrollPane.transform;
			item.transform.localPosition = new Vector3(0, -(i + .5f) * sizey, -.5f);
		}

		scrollPane.scrollToInstantly(0, listTop);		
		// The scroll target is index * 177 + 88.5. For example, index 2 gives 442.5.
		scrollPane.scrollTo(0, index * sizey + sizey / 2, 1);
	}
}
