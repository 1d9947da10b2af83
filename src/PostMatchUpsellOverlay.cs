/*
 * Suggests better boots after a match. shouldShow decides whether there is anything to suggest and
 * in which mode, and returns the boots to compare. init then shows the current boots beside the
 * alternative, with either a use option or a buy option. Each option's handler removes itself,
 * acts, and then runs the continue action, so the owner sees one way out.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


public class PostMatchUpsellOverlay : Overlay
{   
    public Button continueButton;
    
    public ShowBootAchievementsItem showBootAchievementsItem;
    
    public UseBootNowItem useBootNowItem;
    
    public BootPanel currentBootPanel;
    public BootPanelWithUnlockables altBootPanel;
    
    public GameObject useThemOption;
    public GameObject buyThemOption;


    public Button useThemButton;
    public Button buyThemButton;

    public TextMesh currentBootsText;
    
    public CCText title;

    public enum BootSuggestMode
    {
        USE_BOOT,
        BUY_BOOT,
        NONE
    }
    
    /// <summary>
    /// mode is reset to NONE first, so on a false return it is NONE and altBoots is left unchanged.
    /// Checks run in order: missing current boots logs an error and returns false. An unlocked best
    /// boot that differs from the current one gives USE_BOOT. Otherwise an available paid boot
    /// gives BUY_BOOT, and with neither the result is false.
    /// </summary>
    public static bool shouldShow(ref BootsData currentBoots, ref BootsData altBoots, ref BootSuggestMode mode)
    {
        bool retVal = true;

        mode = BootSuggestMode.NONE;
        
        BootsData maxUnlockedBootData = null;
        BootsData maxUnlockedPaidBootData = null;

        BootsHelpers.getBootRecommendationInfo(ref currentBoots, ref maxUnlockedBootData, ref maxUnlockedPaidBootData);

        if (currentBoots == null)
        {
            Debug.LogError("Can't find current boots");
            retVal = false;
        }
        else if ((maxUnlockedBootData != null)
            && (maxUnlockedBootData != currentBoots))
        {
            mode = BootSuggestMode.USE_BOOT;
            altBoots = maxUnlockedBootData;
        }
        else if (maxUnlockedPaidBootData != null)
        {
            mode = BootSuggestMode.BUY_BOOT;
            altBoots = maxUnlockedPaidBootData;
        }
        else
        {
            retVal = false;
        }

        return retVal;
    }
    
	public void init(BootsData currentBootData, BootsData altBootData, BootSuggestMode mode)
	{
        continueButton.setText(StringsStore.retrieve("continue"));

        
        currentBootsText.text = StringsStore.retrieve("pmUpsellCurrentBoots");
        
        currentBootPanel.init(currentBootData);
        altBootPanel.init(altBootData);

        useThemButton.label.text = StringsStore.retrieve("pmUpsellUseThemButton");

        // In buy mode while offline, both options are hidden and the title is left unchanged.
        if (mode == BootSuggestMode.BUY_BOOT)
        {
            useThemOption.SetActive(false);
            
            bool showBuy = JsonRequest.isOnline;
            
            if (!showBuy)
            {
                buyThemOption.SetActive(false);
            }
            else
            {
                title.Text = StringsStore.retrieve("pmUpsellTitle_Upgrade");

                PurchasableItem purchasableItem = Unibiller.GetPurchasableItemById(altBootData.purchaseId);

                // If the store has no item for this id, the buy option still shows, but its price
                // label and click handler are not set.
                if (purchasableItem != null)
                {                                                               
                    string priceString = purchasableItem.localizedPriceString;
                    buyThemButton.label.text = StringsStore.retrieve("pmUpsellBuyButton").Replace("#price", priceString);
                    buyThemButton.click += onBuyButtonClicked;
                }

                buyThemOption.SetActive(true);
            }
        }
        else if (mode == BootSuggestMode.USE_BOOT)
        {
            buyThemOption.SetActive(false);   
            title.Text = StringsStore.retrieve("pmUpsellTitle_Change");
            useThemOption.SetActive(true);
            useThemButton.click += onUseButtonClicked;
        }
    }
    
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
    
    /// <summary>
    /// The handler removes itself first, so a second tap does nothing. Both analytics events carry
    /// the boot's purchase id. The purchase starts even when offline, and the continue action runs
    /// right after without waiting for the purchase result.
    /// </summary>
    void onBuyButtonClicked()
    {
        buyThemButton.click -= onBuyButtonClicked;
        string bootId = altBootPanel.data.purchaseId;

        string eventName = "In-App purchase pressed buy";
        Dictionary <string, string> dict = new Dictionary<string, string>();
        dict.Add("id", bootId);
        FlurryAnalytics.logEventWithParameters(eventName, dict, false);

        if (!JsonRequest.isOnline)
        {
            string eventName2 = "In-App purchase no network";
            dict = new Dictionary<string, string>();
            dict.Add("id", bootId);
            FlurryAnalytics.logEventWithParameters(eventName2, dict, false);
        }

        Unibiller.initiatePurchase(bootId, String.Empty);

        if (continueButton.click != null)
        {
            continueButton.click();
        }
    }
    
    /// <summary>
    /// Stores the alternative boot's id as the selected boot, then runs the continue action.
    /// </summary>
    void onUseButtonClicked()
    {
        useThemButton.click -= onUseButtonClicked;
        SettingsStore.storeSetting(SettingsIds.bootId, altBootPanel.data.id);

        if (continueButton.click != null)
        {
            continueButton.click();
        }
    }
}
