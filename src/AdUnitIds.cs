/*
 * Chooses the ad unit id string for interstitial, paid interstitial and menu banner ads from the
 * running platform, the dev switch and, on iOS, the screen size. On iOS, isLargeScreen picks a
 * tablet or a phone id. On Android, the id depends on which billing store Unibiller reports. Any
 * other platform or store gets the text "ERROR in AdUnitIds" instead of an id, so every getter
 * returns a string on every path.
 */
using UnityEngine;

public class AdUnitIds
{
	/// <summary>
	/// When true, every getter returns its dev ids instead of the release ids; nothing shown here
	/// sets it to anything but false.
	/// </summary>
	private static bool dev = false;
	
	/// <summary>
	/// A squared diagonal in inches above 36 means a diagonal above six inches. For example, 1536
	/// by 2048 pixels at 264 dpi gives about 5.8 by 7.8 inches, whose squares sum to about 94, so
	/// the screen counts as large.
	/// </summary>
	private static bool isLargeScreen
	{
		get
		{
			float widthInches = Screen.width / Screen.dpi;
			float heightInches = Screen.height / Screen.dpi;
			return Mathf.Pow(widthInches, 2f) + Mathf.Pow(heightInches, 2f) > 36f;
		}
	}
	
	public static string _interstitialAdUnitId
	{
		get
		{
			if(dev)
			{
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					return isLargeScreen ? "DEV_IOS_TABLET_INTERSTITIAL_AD_UNIT_ID" : "DEV_IOS_PHONE_INTERSTITIAL_AD_UNIT_ID";
				}
				if(Application.platform == RuntimePlatform.Android)
				{
					// In dev mode, Google Play and Amazon share one Android interstitial id.
					if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.GooglePlay)
					{
						return "DEV_ANDROID_INTERSTITIAL_AD_UNIT_ID";
					}
					if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.AmazonAppstore)
					{
						return "DEV_ANDROID_INTERSTITIAL_AD_UNIT_ID";
					}
					return "ERROR in AdUnitIds";
				}
				return "ERROR in AdUnitIds";
			}
			
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return isLargeScreen ? "IOS_TABLET_INTERSTITIAL_AD_UNIT_ID" : "IOS_PHONE_INTERSTITIAL_AD_UNIT_ID";
			}
			if(Application.platform == RuntimePlatform.Android)
			{
				if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.GooglePlay)
				{
					return "GOOGLE_INTERSTITIAL_AD_UNIT_ID";
				}
				if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.AmazonAppstore)
				{
					return "AMAZON_INTERSTITIAL_AD_UNIT_ID";
				}
				return "ERROR in AdUnitIds";
			}
			return "ERROR in AdUnitIds";
		}
	}
	
	/// <summary>
	/// Unlike the other two getters, only Google Play has an Android id here, so an Amazon build
	/// gets the error text in both dev and release.
	/// </summary>
	public static string _paidInterstitialAdUnitId
	{
		get
		{
			if(dev)
			{
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					return isLargeScreen ? "DEV_IOS_TABLET_PAID_INTERSTITIAL_AD_UNIT_ID" : "DEV_IOS_PHONE_PAID_INTERSTITIAL_AD_UNIT_ID";
				}
				if(Application.platform == RuntimePlatform.Android)
				{
					if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.GooglePlay)
					{
						return "DEV_GOOGLE_PAID_INTERSTITIAL_AD_UNIT_ID";
					}
					return "ERROR in AdUnitIds";
				}
				return "ERROR in AdUnitIds";
			}
			
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return isLargeScreen ? "IOS_TABLET_PAID_INTERSTITIAL_AD_UNIT_ID" : "IOS_PHONE_PAID_INTERSTITIAL_AD_UNIT_ID";
			}
			if(Application.platform == RuntimePlatform.Android)
			{
				if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.GooglePlay)
				{
					return "GOOGLE_PAID_INTERSTITIAL_AD_UNIT_ID";
				}
				return "ERROR in AdUnitIds";
			}
			return "ERROR in AdUnitIds";
		}
	}
	
	public static string _menuBannerAdUnitId
	{
		get
		{
			if(dev)
			{
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					return isLargeScreen ? "DEV_IOS_TABLET_BANNER_AD_UNIT_ID" : "DEV_IOS_PHONE_BANNER_AD_UNIT_ID";
				}
				if(Application.platform == RuntimePlatform.Android)
				{
					if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.GooglePlay)
					{
						return "DEV_ANDROID_BANNER_AD_UNIT_ID";
					}
					if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.AmazonAppstore)
					{
						return "DEV_ANDROID_BANNER_AD_UNIT_ID";
					}
					return "ERROR in AdUnitIds";
				}
				return "ERROR in AdUnitIds";
			}
			
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return isLargeScreen ? "IOS_TABLET_BANNER_AD_UNIT_ID" : "IOS_PHONE_BANNER_AD_UNIT_ID";
			}
			if(Application.platform == RuntimePlatform.Android)
			{
				if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.GooglePlay)
				{
					return "GOOGLE_BANNER_AD_UNIT_ID";
				}
				if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.AmazonAppstore)
				{
					return "AMAZON_BANNER_AD_UNIT_ID";
				}
				return "ERROR in AdUnitIds";
			}
			return "ERROR in AdUnitIds";
		}
	}
}
