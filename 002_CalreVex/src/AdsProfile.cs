using System;
using CalreVex;

/// <summary>
/// Decides when an interstitial ad may be shown: never before level NoInterAdsMatch3LevelMin, never
/// to paying users or users in their first day, and at most once per NoAdsMaxTimeInMins. Showing an
/// interstitial or watching a rewarded video restarts the wait; the session starts with a full wait.
/// </summary>
public class AdsProfile
{
    private readonly PlayerProfile baseProfile;
    private readonly GameConfig config;
    private DateTime lastAdsTime;

    public AdsProfile(PlayerProfile baseProfile, GameConfig config)
    {
        this.baseProfile = baseProfile;
        this.config = config;
        ResetInterstitalAdsTime();
    }

    public void ResetInterstitalAdsTime()
    {
        lastAdsTime = UnbiasedTime.Instance.Now();
    }

    public bool ShouldShowInterstitalAds()
    {
        if ((int)baseProfile.Match3Level < config.NoInterAdsMatch3LevelMin)
            return false;
        var group = (UserPayGroup)(int)baseProfile.UserPayGroupProfile.UserPayGroupType;
        if (group == UserPayGroup.PaidUser || group == UserPayGroup.StartUser)
            return false;
        return (UnbiasedTime.Instance.Now() - lastAdsTime).TotalMinutes >= config.NoAdsMaxTimeInMins;
    }
}
