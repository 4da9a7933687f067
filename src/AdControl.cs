using System;

/// <summary>
/// Rewarded and interstitial ads, shown by the Android side.
/// </summary>
public class AdControl : ControlsBase<AdControl>
{
    /// <summary>
    /// onReward runs once the ad was watched, then onClose; onFail runs when no ad is ready.
    /// </summary>
    public void ShowRwAd(string pos, Action onReward, Action onClose, Action onFail)
    {
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc("showRwAd", pos, () =>
        {
            onReward();
            onClose();
        }, onFail);
    }

    public void ShowIntAd(string pos, Action onClose, Action onFail)
    {
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc("showIntAd", pos, onClose, onFail);
    }
}
