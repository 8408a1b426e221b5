// Stand-in for the ad network: interstitials just show, and a rewarded video plays to its end.
using System;

public static class Ads
{
	public static int Shown;

	public static void ShowInterstitial(string Placement)
	{
		Shown++;
		Console.WriteLine("[ad] interstitial: " + Placement);
	}

	public static bool RewardedVideoReady => true;

	public static void ShowRewardedVideo(Action<bool> Finished)
	{
		Shown++;
		Console.WriteLine("[ad] rewarded video played to its end");
		Finished(true);
	}
}
