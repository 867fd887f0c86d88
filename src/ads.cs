using UnityEngine;

// The level's ads: interstitials unless no-ads was bought, and rewarded videos that hand the
// result to the UIManager.
public class ads : MonoBehaviour
{
    public bool watchedVideo;
    public UIManager manager;

    public void ShowInterstitialFacebook()
    {
        if (PlayerPrefs.GetInt("isAddspurchased") != 1)
        {
            AdNetwork.ShowInterstitial();
        }
    }

    // The video type (0 repair, 1 continue) was stored by UIManager.waitForVideoComplete.
    public void ShowRewardedVideo()
    {
        if (!AdNetwork.rewardedVideoReady)
        {
            manager.noVideoAvailable();
            return;
        }
        AdNetwork.ShowRewardedVideo(finished =>
        {
            watchedVideo = finished;
            manager.watchVideo(PlayerPrefs.GetInt("watchVideoType"));
        });
    }
}
