// Stand-in for the ad network: a plain replacement that shows no ads. An interstitial prints a line; a
// rewarded video is ready unless a test says otherwise, and reports at once that it was watched to the end.
using System;

public static class AdNetwork
{
    public static bool rewardedVideoReady = true;

    public static void ShowInterstitial() => Console.WriteLine("ad network: interstitial shown");

    public static void ShowRewardedVideo(Action<bool> finished) => finished(true);
}
