// Stand-in for the cross-promotion ad service: it is not rebuilt. A check downloads nothing and
// ends on a later frame; there is never a promotion to show.
using System;

public class CrossPromotionManager
{
	public static readonly CrossPromotionManager Instance = new CrossPromotionManager();

	public event Action DownloadComplete;
	public bool PromotionDownloading { get; private set; }
	public bool PromotionReady { get { return false; } }

	public void CheckForPromotion()
	{
		PromotionDownloading = true;
		PluginRunner.later(() => {
			PromotionDownloading = false;
			if (DownloadComplete != null) DownloadComplete();
		});
	}

	public void ShowPromotionIfAvailable()
	{
	}
}
