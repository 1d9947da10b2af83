/*
 * Shows one of two boot items, chosen by mode, with a continue button. onContinueClicked reads or
 * sets that button's click action, and a use click in the use-now item runs the same action.
 */
using System;
using UnityEngine;

public class PostMatchBootSuggestOverlay : Overlay
{   
    public Button continueButton;
    
    public ShowBootAchievementsItem showBootAchievementsItem;
    
    public UseBootNowItem useBootNowItem;

    public enum BootSuggestMode
    {
        USE_BOOT_NOW,
        SHOW_BOOT_ACHIEVEMENTS
    }

	/// <summary>
	/// Only the item for the given mode is activated and initialised. In use-now mode, each call
	/// adds another useClicked handler.
	/// </summary>
	public void init(BootsData bootData, BootSuggestMode mode)
	{
        continueButton.setText(StringsStore.retrieve("continue"));
        
        if (mode == BootSuggestMode.SHOW_BOOT_ACHIEVEMENTS)
        {
            showBootAchievementsItem.gameObject.SetActive(true);
            useBootNowItem.gameObject.SetActive(false);
            showBootAchievementsItem.init(bootData);
        }
        else if (mode == BootSuggestMode.USE_BOOT_NOW)
        {
            showBootAchievementsItem.gameObject.SetActive(false);
            useBootNowItem.gameObject.SetActive(true);            
            useBootNowItem.init(bootData);
            useBootNowItem.useClicked += useClicked;
        }
	}
    
    /// <summary>
    /// Runs the continue action if one is set, so using the boot leaves the same way Continue does.
    /// </summary>
    void useClicked()
    {
        if (continueButton.click != null)
        {
            continueButton.click();
        }
    }
    
    public Action onContinueClicked
    {
        get { return continueButton.click; }
        set { continueButton.click = value; }
    }
}
