// Stand-in for the company's interstitial-ads library: the ad service is not rebuilt, so there is
// never an ad to show.
using System;

namespace GarteNo.Ads
{
	public class AdsInterstitial
	{
		public static readonly AdsInterstitial Instance = new AdsInterstitial();

		/// <summary>Raised when a shown ad is closed; no ad is ever shown here.</summary>
		public event Action OnInterstitialDismissed;

		public void Request(string adUnitId)
		{
		}

		/// <summary>False: no ad was shown.</summary>
		public bool Show(string adUnitId)
		{
			return false;
		}
	}
}
