/*
 * Abstract base for an ad provider component. Each virtual Load or Show method only stores the
 * caller's callback in its matching protected field, so an override should call base to keep that
 * callback for its ad events. Readiness checks and hiding the banner are abstract and are left to
 * subclasses.
 */
using UnityEngine;

public abstract class AdsProviderBase : MonoBehaviour
{
    [SerializeField]
    protected internal AdsConfig config;
    /// <summary>
    /// Each field holds the callback from the latest call to its method, and a new call replaces
    /// the old one.
    /// </summary>
    protected AdsCallBack initCb;
    protected AdsCallBack splashCb;
    protected AdsCallBack interstitialLoadCb;
    protected AdsCallBack interstitialCb;
    protected AdsCallBack rewardVideoLoadCb;
    protected AdsCallBack rewardVideoCb;
    protected AdsCallBack bannerCb;
    public virtual void Init(AdsCallBack cb)
    {
        initCb = cb;
    }

    public virtual void ShowSplash(AdsCallBack cb)
    {
        splashCb = cb;
    }

    /// <summary>
    /// The index argument is not used here; only the callback is kept.
    /// </summary>
    public virtual void LoadInterstitial(AdsCallBack cb,int index=0)
    {
        interstitialLoadCb = cb;
    }

    public virtual void ShowInterstitial(AdsCallBack cb,int index=0)
    {
        interstitialCb = cb;
    }

    public virtual void LoadRewardVideo(AdsCallBack cb)
    {
        rewardVideoLoadCb = cb;
    }

    public virtual void ShowRewardVideo(AdsCallBack cb)
    {
        rewardVideoCb = cb;
    }

    public virtual void ShowBanner(AdsCallBack cb)
    {
        bannerCb = cb;
    }

    public abstract bool IsInterstitialReady(int index = 0);
    public abstract bool IsRewardVideoReady();

    public abstract void HideBanner();
}
