public enum AdsStatus
{
    Loaded,
    LoadFailed,
    Presented,
    Dismissed,
    Rewarded,
}

public delegate void AdsCallBack(AdsStatus status);
