// Stand-in for the MoPub ads plugin: the ad service is not rebuilt and no banner is shown.
public enum MoPubAdPosition
{
	BottomCenter
}

public static class MoPub
{
	public static void createBanner(string adUnitId, MoPubAdPosition position)
	{
	}

	public static void showBanner(bool shouldShow)
	{
	}

	public static void destroyBanner()
	{
	}
}
