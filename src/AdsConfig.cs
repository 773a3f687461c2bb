/*
 * Stores the ad app id and the placement ids as an editor asset.
 */
using UnityEngine;

[CreateAssetMenu]
public class AdsConfig : ScriptableObject
{
    public string appId;
    public string splashId;
    public string interstitialId;
    public string[] interstitialIds;
    public string rewardVideoId;
    public string bannerId;
}
