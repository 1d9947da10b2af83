/*
 * Lists a boot's unlock achievements and counts how many are done. The scene's unlockableItem
 * shows the first id. Every further id gets a clone of it, stacked downward by itemSize. An
 * achievement counts as unlocked only when its stored progress is exactly 1.
 */
using System;
using UnityEngine;

public class ShowBootAchievementsItem : MonoBehaviour
{
	private const float itemSize = 63f;

	public TextMesh numberOfAchievementsTitle;

	public TextMesh bootName;

	public UnlockableItem unlockableItem;
	
	public SpriteRenderer sprite;

	public void init(BootsData bootsData)
	{
        sprite.sprite = Resources.Load("Boots/" + bootsData.sprite, typeof(Sprite)) as Sprite;
		this.bootName.text = bootsData.name;
		// unlockableIds must hold at least one id, since index 0 is read without a check.
		float progress = ProgressStore.retrieveUnlockable(bootsData.unlockableIds[0]);
		bool isUnlocked = progress == 1f;
		this.unlockableItem.init(this.createUnlockableMessage(bootsData.unlockableIds[0]), isUnlocked);
		int numUnlocked = 0;
		if (isUnlocked)
		{
			numUnlocked++;
		}
		for (int i = 1; i < bootsData.unlockableIds.Length; i++)
		{
			progress = ProgressStore.retrieveUnlockable(bootsData.unlockableIds[i]);
			isUnlocked = (progress == 1f);
			if (isUnlocked)
			{
				numUnlocked++;
			}
			// Each clone is parented under this item and placed i × 63 units below the template.
			// For example, id 2 sits 126 units lower.
			GameObject copy = UnityEngine.Object.Instantiate(this.unlockableItem.gameObject) as GameObject;
			UnlockableItem item = copy.GetComponent<UnlockableItem>();
			item.init(this.createUnlockableMessage(bootsData.unlockableIds[i]), isUnlocked);
			item.transform.parent = base.transform;
			item.transform.localPosition = new Vector3(this.unlockableItem.transform.localPosition.x, this.unlockableItem.transform.localPosition.y - i * itemSize, this.unlockableItem.transform.localPosition.z);
		}
		// "#" is replaced with "unlocked/total", so 2 of 3 gives "2/3".
		this.numberOfAchievementsTitle.text = StringsStore.retrieve("endNumberOfAchievements").Replace("#", numUnlocked.ToString() + '/' + bootsData.unlockableIds.Length.ToString());
	}

	private string createUnlockableMessage(string id)
	{
		Unlockable unlockable = BootsStore.retrieveUnlockable(id);
		string text = StringsStore.retrieve(id);
		// A non-zero floatValue fills "#" with the number. Otherwise a stringValue other than "-"
		// fills it with that key's localized text. If neither applies, the text is returned
		// unchanged.
		if (unlockable.floatValue != 0f)
		{
			text = text.Replace("#", unlockable.floatValue.ToString());
		}
        else if (unlockable.stringValue != "-")
		{
			text = text.Replace("#", StringsStore.retrieve(unlockable.stringValue));
		}
		return text;
	}
}
