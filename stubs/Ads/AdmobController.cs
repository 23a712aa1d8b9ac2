// Stand-in for the ad service: shows no ads; a rewarded video is always ready and ends at once.
using UnityEngine;

public class AdmobController : MonoBehaviour
{
    public static AdmobController instance;

    void Awake()
    {
        instance = this;
    }

    public void ShowInterstitial()
    {
    }

    public void ShowBaner()
    {
    }

    public bool IsLoadedReward()
    {
        return true;
    }

    // The video plays to its end at once, so the reward is granted now.
    public void ShowRewardBasedVideo()
    {
        BlockLayer.instance.SaveMe();
    }
}
