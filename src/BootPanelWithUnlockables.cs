/*
 * Adds a column of unlock conditions to the boots panel: after the base init, the scene's
 * UnlockableItem becomes the row for the first id and the template for the rest, and each further
 * id gets a clone stacked below it.
 */
using UnityEngine;

public class BootPanelWithUnlockables : BootPanel
{
	private const float unlockableHeight = 85f;
	public UnlockableItem unlockableItem;

	public override void init (BootsData bootsData)
	{
		base.init (bootsData);
		initUnlockables ();
	}

	private void initUnlockables()
	{
		// With no ids the template is hidden, and the loop below does not run.
		if(data.unlockableIds.Length == 0)
		{
			// no unlockables so hide them - we use the first one as a template
			unlockableItem.gameObject.SetActive(false);
		}
		else
		{
			//setup first one
			float unlocked1 = ProgressStore.retrieveUnlockable(data.unlockableIds[0]);
			// Only a stored value of exactly 1 counts as unlocked; a value such as 0.5 shows as
			// locked.
			bool bIsUnlocked1 = unlocked1==1?true:false;
			unlockableItem.init(BootsHelpers.createUnlockableMessage(data.unlockableIds[0]),bIsUnlocked1);
		}

		//create the others from the first
		for (int i = 1; i < data.unlockableIds.Length; i++)
		{
			float unlocked2 = ProgressStore.retrieveUnlockable(data.unlockableIds[i]);
			bool bIsUnlocked2 = unlocked2==1?true:false;
			UnlockableItem newItem = ((GameObject)GameObject.Instantiate(unlockableItem.gameObject)).GetComponent<UnlockableItem>();
			newItem.init(BootsHelpers.createUnlockableMessage(data.unlockableIds[i]),bIsUnlocked2);

			newItem.transform.parent = transform;
			// Each clone is offset downward by 85 units per index, e.g. the third id (i = 2) sits
			// 170 units below the template.
			newItem.transform.localPosition = new Vector3(unlockableItem.transform.localPosition.x,unlockableItem.transform.localPosition.y - i*unlockableHeight, unlockableItem.transform.localPosition.z);
		}
	}
}
