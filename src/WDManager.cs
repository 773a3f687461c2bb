/*
 * Android ad provider that forwards each AdsProviderBase request to the current Java activity,
 * passing the matching ID from config. Public event methods relay statuses to the callbacks kept
 * by the base class. Interstitial readiness is tracked per index of config.interstitialIds. Init
 * must run before any other call, since it stores the activity that all of them use.
 */
using UnityEngine;

public class WDManager : AdsProviderBase
{

    /// <summary>
    /// Holds one flag per entry of config.interstitialIds. A flag is set when that ID reports
    /// loaded and cleared on dismissal; the array is sized in Init.
    /// </summary>
    private bool[] isInterstitialReady;

    private static AndroidJavaClass apUnityWrapper;
    private static AndroidJavaClass unityPlayer;
    private static AndroidJavaObject currentActivity;

    private static AndroidJavaClass getAPUnityWrapper()
    {
        if (apUnityWrapper == null)
        {
            apUnityWrapper = new AndroidJavaClass("com.ap.sdk.unitywrapper.APSDKUnityWrapper");
        }
        return apUnityWrapper;
    }

    /// <summary>
    /// The class handle is created on first use and cached in the static field after that.
    /// </summary>
    private static AndroidJavaClass getUnityPlayer()
    {
        if (unityPlayer == null)
        {
            unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        }
        return unityPlayer;
    }

    private static AndroidJavaObject getCurrentActivity()
    {
        // This is read on every call rather than cached; Init stores the result in
        // currentActivity.
        return getUnityPlayer().GetStatic<AndroidJavaObject>("currentActivity");
    }

    public override void Init(AdsCallBack cb)
    {
        isInterstitialReady = new bool[config.interstitialIds.Length];
        // This must come before every other SDK call, because they all invoke methods on
        // currentActivity.
        currentActivity = getCurrentActivity();
        currentActivity.Call("initSDK", config.appId);

        // Loading starts two seconds after initSDK. Invoke finds the method by its name string, so
        // renaming DelayLoadInterstitial would silently stop the loads.
        Invoke("DelayLoadInterstitial", 2f);
    }

    private void DelayLoadInterstitial()
    {
        for (int i = 0; i < config.interstitialIds.Length; i++)
        {
            LoadInterstitial(null, i);
        }
    }

    public override void ShowSplash(AdsCallBack cb)
    {
        base.ShowSplash(cb);
        currentActivity.Call("showSplash", config.splashId);
    }

    public override bool IsInterstitialReady(int index = 0)
    {
        // Asks the SDK directly instead of reading isInterstitialReady; an index past the end of
        // interstitialIds throws IndexOutOfRangeException.
        return currentActivity.Call<bool>("isInterstitialReady", config.interstitialIds[index]);
    }

    public override void LoadInterstitial(AdsCallBack cb, int index = 0)
    {
        base.LoadInterstitial(cb, index);

        currentActivity.Call("loadInterstitial", config.interstitialIds[index]);


    }

    public override void ShowInterstitial(AdsCallBack cb, int index = 0)
    {
        base.ShowInterstitial(cb, index);

        currentActivity.Call("showInterstitial", config.interstitialIds[index]);
    }

    public override void LoadRewardVideo(AdsCallBack cb)
    {
        base.LoadRewardVideo(cb);
    }

    public override bool IsRewardVideoReady()
    {
        // Always reports not ready; ShowRewardVideo does not check this before it calls the SDK.
        return false;
    }

    public override void ShowRewardVideo(AdsCallBack cb)
    {
        base.ShowRewardVideo(cb);
        currentActivity.Call("showRewardVideo", config.rewardVideoId);
    }

    public override void ShowBanner(AdsCallBack cb)
    {
        base.ShowBanner(cb);
        currentActivity.Call("showBanner", config.bannerId);
    }

    public override void HideBanner()
    {
    }

    public void SDKInit()
    {
        if (initCb != null)
        {
            initCb(AdsStatus.Loaded);
        }

    }

    public void SplashPresent()
    {

    }

    /// <summary>
    /// s is an ad unit ID. Every matching index is marked ready, and the callback fires even when
    /// no ID matches.
    /// </summary>
    public void InterstitialLoaded(string s)
    {
        if (interstitialCb != null)
        {
            interstitialCb(AdsStatus.Loaded);
        }
        for (int i = 0; i < config.interstitialIds.Length; i++)
        {
            if (s == config.interstitialIds[i])
            {
                isInterstitialReady[i] = true;
            }
        }
    }

    public void InterstitialDismissed(string s)
    {
        if (interstitialCb != null)
        {
            // Listeners receive Dismissed and then Loaded in sequence, while the matching
            // isInterstitialReady entry is cleared below.
            interstitialCb(AdsStatus.Dismissed);
            interstitialCb(AdsStatus.Loaded);
        }

        for (int i = 0; i < config.interstitialIds.Length; i++)
        {
            if (s == config.interstitialIds[i])
            {
                isInterstitialReady[i] = false;
            }
        }

    }

    public void RewardVideoPresent()
    {
        if (rewardVideoCb != null)
        {
            rewardVideoCb(AdsStatus.Presented);
        }
    }

    public void RewardVideoComplete()
    {
        if (rewardVideoCb != null)
        {
            // Rewarded is the status on which to grant a reward; a skip reports Dismissed instead.
            rewardVideoCb(AdsStatus.Rewarded);
        }

    }

    public void RewardVideoSkip()
    {
        if (rewardVideoCb != null)
        {
            rewardVideoCb(AdsStatus.Dismissed);
        }
    }
}
