using System;
using UnityEngine;
using AdNetwork;

public class AdsController : MonoBehaviour
{
    public static event Action OnWatchedRewardVideoAd;

    /// <summary>
    /// The event is raised only once the video has been watched to its end.
    /// </summary>
    public void ShowRewardedAd()
    {
        Advertisement.Show("rewardedVideo", (watched) => {
            if (watched)
            {
                OnWatchedRewardVideoAd?.Invoke();
            }
        });
    }
    public void ShowInterstitial()
    {
        Advertisement.Show("video", null);
    }
}
