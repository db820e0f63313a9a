using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewards coins only when the ad is watched to the end; then it starts the cooldown from
/// UITimeLockButton.
/// </summary>
public class UIAdsWatchAd : UITimeLockButton
{
    public void WatchRewardedAd()
    {
        // When no ad is ready, nothing happens and no analytics event is sent.
        if (Advertisement.IsReady())
        {
            string zoneId = "rewardedVideo";
            Advertisement.Show(zoneId, new ShowOptions
            {
                resultCallback = result =>
                {
                    if (result == ShowResult.Finished)
                    {
                        ReceiveReward();
                    }
                }
            });

            // Logged when the ad is requested, not when it finishes.
            UnityEngine.Analytics.Analytics.CustomEvent("Shop WatchAd", null);
        }
    }

    void ReceiveReward()
    {
        MonoSingleton<GameSettings>.Instance.ReceiveCoinsBonusAdsInvites();
        this.StartWaitCountdown();
    }
}
