/*
 * Exposes ad calls as static methods that pass each request to a serialized provider through the
 * single instance set in Awake. Every static call dereferences that instance, so an AdsManager
 * must have woken before any of them runs, and its object survives scene loads. Results arrive
 * through AdsCallBack with an AdsStatus, and the Make...ShortCut helpers turn those statuses into
 * plain actions.
 */
using System;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    //instance
    private static AdsManager instance;
    [SerializeField]
    private AdsProviderBase provider;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    void OnDestroy()
    {
        instance = null;
    }

    //invoked when everything is ready.
    public static void Init(AdsCallBack cb = null)
    {
        instance.provider.Init(cb);
    }

    public static void ShowSplash(AdsCallBack cb = null)
    {
        instance.provider.ShowSplash(cb);
    }

    public static bool IsInterstitialReady(int index = 0)
    {
        return instance.provider.IsInterstitialReady(index);
    }

    public static void LoadInterstitial(AdsCallBack cb = null, int index = 0)
    {
        instance.provider.LoadInterstitial(cb, index);
    }

    /// <summary>
    /// Shows only when the provider reports the interstitial at that index ready; otherwise it
    /// starts a load for a later call.
    /// </summary>
    public static void ShowInterstitial(AdsCallBack cb = null, int index = 0)
    {
        if (IsInterstitialReady(index))
        {
            instance.provider.ShowInterstitial(cb, index);
        }
        else
        {
            LoadInterstitial(null, index);
            // Nothing is shown, so the caller hears at once that the ad is out of the way.
            cb?.Invoke(AdsStatus.Dismissed);
        }
    }

    public static void ShowRewardVideo(AdsCallBack cb = null)
    {
        instance.provider.ShowRewardVideo(cb);
    }

    public static void ShowBanner(AdsCallBack cb = null)
    {
        instance.provider.ShowBanner(cb);
    }

    public static void HideBanner()
    {
        instance.provider.HideBanner();
    }


    /// <summary>
    /// Statuses other than Loaded and LoadFailed are ignored, so the returned callback suits
    /// LoadInterstitial.
    /// </summary>
    public static AdsCallBack MakeInterstitialShortCutLoadCb(Action onLoaded, Action onLoadFailed = null)
    {
        return (AdsStatus status) =>
        {
            if (status == AdsStatus.Loaded)
            {
                onLoaded?.Invoke();
            }
            else if (status == AdsStatus.LoadFailed)
            {
                onLoadFailed?.Invoke();
            }
        };
    }

    public static AdsCallBack MakeInterstitialShortCutCb(Action onDismiss, Action onShow = null)
    {
        return (AdsStatus status) =>
        {
            if (status == AdsStatus.Dismissed)
            {
                onDismiss?.Invoke();
            }
            else if (status == AdsStatus.Presented)
            {
                onShow?.Invoke();
            }
        };
    }

    /// <summary>
    /// Maps Rewarded, Dismissed and Presented to the three actions; any other status does nothing,
    /// and a null action is skipped.
    /// </summary>
    public static AdsCallBack MakeRewardVideoShortCutCb(Action onReward, Action onDismiss, Action onShow = null)
    {
        return (AdsStatus status) =>
        {
            if (status == AdsStatus.Rewarded)
            {
                onReward?.Invoke();
            }
            else if (status == AdsStatus.Dismissed)
            {
                onDismiss?.Invoke();
            }
            else if (status == AdsStatus.Presented)
            {
                onShow?.Invoke();
            }
        };
    }
}
