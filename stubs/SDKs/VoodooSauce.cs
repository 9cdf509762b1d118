// Stand-in for the ad, cross-promotion and consent SDK: every call is logged; ads report that they were shown to the end; the player is never premium.
using System;
using UnityEngine;

public static class VoodooSauce
{
    private static void Log(string call)
    {
        Debug.Log("VoodooSauce." + call);
    }

    public static bool IsPremium()
    {
        return false;
    }

    public static void ShowBanner(Action<float> onDisplayed)
    {
        Log("ShowBanner");
        if (onDisplayed != null) onDisplayed(0f);
    }

    public static void HideBanner()
    {
        Log("HideBanner");
    }

    public static bool IsRewardedVideoAvailable()
    {
        return true;
    }

    public static void ShowRewardedVideo(Action<bool> onComplete)
    {
        Log("ShowRewardedVideo");
        // Called at once, before ShowRewardedVideo returns, where the SDK calls back only after
        // the ad closes.
        if (onComplete != null) onComplete(true);
    }

    public static bool IsInterstitialAvailable()
    {
        return true;
    }

    public static void ShowInterstitial(Action onComplete)
    {
        Log("ShowInterstitial");
        if (onComplete != null) onComplete();
    }

    public static void ShowCrossPromo(Action onShown, Action onClosed)
    {
        // Neither callback is ever called here, while the SDK reports when the promo shows and
        // closes.
        Log("ShowCrossPromo");
    }

    public static void HideCrossPromo()
    {
        Log("HideCrossPromo");
    }

    public static void ShowGDPRBanner()
    {
        Log("ShowGDPRBanner");
    }

    public static void ShowGDPRSettings(Action onClosed)
    {
        Log("ShowGDPRSettings");
        if (onClosed != null) onClosed();
    }

    public static void RequestGdprApplicability(Action<bool> onResult)
    {
        Log("RequestGdprApplicability");
        if (onResult != null) onResult(false);
    }

    public static void TryToShowAppRater()
    {
        Log("TryToShowAppRater");
    }

    public static void OnGameFinished(bool levelComplete, long score)
    {
        Log("OnGameFinished " + levelComplete + " " + score);
    }

    public static void OnGameFinished(long score)
    {
        Log("OnGameFinished " + score);
    }

    public static void ShowCohortDebugMenu()
    {
        Log("ShowCohortDebugMenu");
    }
}
