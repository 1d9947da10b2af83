using UnityEngine;
using System;
using System.Text;

public static class BootsHelpers
{
    // there is currently no way in the core data that boots belong to the same group, since achievements etc. may give different boots
    // we manually check for this here
    private static bool areBootsSameQuality(BootsData boot1, BootsData boot2)
    {
        bool areTheSame = false;
        if ((boot1.id == "boots_03" && boot2.id == "boots_04")
            || (boot1.id == "boots_04" && boot2.id == "boots_03"))
        {
            areTheSame = true;
        }
        return areTheSame;
    }

    /// <summary>
    /// Replaces "#" in the localized text with the float value, or with the localized string value
    /// when the float is zero and the string is not "-".
    /// </summary>
    public static string createUnlockableMessage(string id)
    {
		Unlockable unlockable = BootsStore.retrieveUnlockable(id);
        string message = StringsStore.retrieve(id);
        
        if (unlockable.floatValue != 0)
        {
            message = message.Replace("#", unlockable.floatValue.ToString());
        }
        else if (unlockable.stringValue != "-")
        {
            message = message.Replace("#", StringsStore.retrieve(unlockable.stringValue));
        }
        return message;
    }

	/// <summary>
	/// Returns the first boot whose id matches, or null when none does.
	/// </summary>
	private static BootsData getBootWithIdFromArray(BootsData[] data, string id)
	{
		BootsData foundBoot = null;

		foreach (BootsData boots in data)
		{
			if (boots.id == id)
			{
				foundBoot = boots;
				break;
			}
		}

		return foundBoot;
	}

	/// <summary>
	/// Fills the worn boots, an owned boot to suggest switching to, and the first unowned boot
	/// listed after the current one; any of these stays null when nothing qualifies.
	/// </summary>
	public static void getBootRecommendationInfo(ref BootsData currentBoots, ref BootsData changeBootsRecommendation, ref BootsData buyBootsRecommendation)
    {
        // Left null, so none of the debug text is built or logged unless this is set to a builder.
        StringBuilder debugString = null;
		currentBoots = null;
		changeBootsRecommendation = null;
		buyBootsRecommendation = null;
        BootsData[] allBoots = BootsStore.retrieveBoots();
        if (debugString != null)
        {
            debugString.Append("Boots analysis:\nLooking for current...");
        }
		int index = 0;
		int currentIndex = -1;
        foreach (BootsData data in allBoots)
        {
            if (debugString != null)
            {
                debugString.Append("\n " + index + ": " + data.id + " " + data.name);
            }
			// The current boots must be both owned and stored as the selected id; if several
			// match, the last one wins.
			if (data.owned && data.id == SettingsStore.retrieveSetting<string>(SettingsIds.bootId))
            {
				currentBoots = data;
				currentIndex = index;
                if (debugString != null)
                {
                    debugString.Append(" CURRENT ");
                }
			}
			index++;
		}
		if (currentBoots == null)
        {
			Debug.LogError("Failed to find current boots!");
		}
        else
        {
            if (debugString != null)
            {
                debugString.Append("\nNow Looking for recommendations...");
            }
            index = 0;
            foreach (BootsData data in allBoots)
            {
                if (debugString != null)
                {
                    debugString.Append("\n " + index + ": " + data.id + " " + data.name);
                }
                // Each owned boot overwrites the previous suggestion, so the last owned boot in
                // table order wins, and that may be the current pair itself.
                if (data.owned)
                {
                    if (debugString != null)
                    {
                        debugString.Append(" OWNED ");
                    }
                    bool isBestSoFar = true;
                    if (areBootsSameQuality(currentBoots, data))
                    {
                        isBestSoFar = false;
                    }
                    if (isBestSoFar)
                    {
                        changeBootsRecommendation = data;
                        if (debugString != null)
                        {
                            debugString.Append(" BEST_SO_FAR ");
                        }
                    }
                }
                else if (index > currentIndex && buyBootsRecommendation == null)
                {
                    bool isBestSoFar = true;
                    if (areBootsSameQuality(currentBoots, data))
                    {
                        isBestSoFar = false;
                    }
                    if (isBestSoFar)
                    {
                        buyBootsRecommendation = data;
                        if (debugString != null)
                        {
                            debugString.Append(" NEXT UNOWNED ");
                        }
                    }
                }
                index++;
            }
            // Null only when no owned boot qualified, which skips this block; 03 and 04 then each
            // get a 50% chance of being shown.
            if (currentBoots != changeBootsRecommendation)
            {
                // here we use a bit of a hack to deal with the inconsistency between boot qualities.
                // we want 03 and 04 to share the same likelihood as appearing in 'change boots', but there is no formal link
                // between them so we check for it manually below and give the alternate boot of the pair the same
                // chance of being presented
                if (changeBootsRecommendation.id == "boots_03" || changeBootsRecommendation.id == "boots_04")
                {
                    string alternateBootsId = (changeBootsRecommendation.id == "boots_03") ? "boots_04" : "boots_03";
                    BootsData alternateBoot = getBootWithIdFromArray(allBoots, alternateBootsId);
                    // Assumes both boots_03 and boots_04 exist in the table, since a missing one
                    // leaves alternateBoot null.
                    if (alternateBoot.owned)
                    {
                        if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                        {
                            changeBootsRecommendation = alternateBoot;
                        }
                    }
                }
            }
            if (buyBootsRecommendation != null)
            {
                // here we use a bit of a hack to deal with the inconsistency between boot qualities.
                // we want 03 and 04 to share the same likelihood as appearing in 'buy boots', but there is no formal link
                // between them so we check for it manually below and give the alternate boot of the pair the same
                // chance of being presented
                if (buyBootsRecommendation.id == "boots_03" || buyBootsRecommendation.id == "boots_04")
                {
                    string alternateBootsId = (buyBootsRecommendation.id == "boots_03") ? "boots_04" : "boots_03";
                    BootsData alternateBoot = getBootWithIdFromArray(allBoots, alternateBootsId);
                    if (alternateBoot.owned == false)
                    {
                        if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                        {
                            buyBootsRecommendation = alternateBoot;
                        }
                    }
                }
            }
            else
            {
                Debug.Log("<color=orange> Potential Crash Fix Mk 3 </color>");
            }
        }
        if (debugString != null && debugString.Length > 0)
        {
		    Debug.LogWarning(debugString.ToString());
		}
	}
}
