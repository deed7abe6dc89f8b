// A plain stand-in for the game's ad service, not a real ad network: it prints each ad that it
// would show and counts them.
using UnityEngine;

public class Myads
{
    public static readonly Myads instance = new Myads();
    public int interstitials, rewardedVideos;

    public void ShowInterstitial()
    {
        interstitials++;
        Debug.Log("Showed an interstitial ad");
    }

    public void ShowRewardBasedVideo()
    {
        rewardedVideos++;
        Debug.Log("Showed a rewarded video ad");
    }
}
