/*
 * Routes ads, purchases and event logs through one static entry point. Each ad request is logged
 * first and is shown only when the ad SDK reports one ready. A purchase result is delivered by a
 * lambda that reads PayCallback.payCallback when the result arrives, so whichever handler is
 * assigned at that moment receives it. Event logs only go to the Unity console.
 */
using System;
using UnityEngine;

namespace Zensano
{
    /// <summary>
    /// One door to the SDKs: event logs, rewarded videos, interstitials and purchases.
    /// </summary>
    public static class SDKManager
    {
        public static void CommonLog(string eventName, string param)
        {
            Debug.Log("SDKManager.CommonLog " + eventName + " " + param);
        }

        public static void ShowVideoAds(int placement, Action<bool> callback)
        {
            CommonLog("video_ads_log", "placement=" + placement);
            // When no rewarded video is ready, the callback still runs with false, so a caller
            // waiting on the result is not left hanging. A null callback is skipped.
            if (!VoodooSauce.IsRewardedVideoAvailable())
            {
                if (null != callback)
                {
                    callback(false);
                }
                return;
            }
            VoodooSauce.ShowRewardedVideo(callback);
        }

        public static void ShowInterstitialAds(int placement)
        {
            CommonLog("interstitial_ads_log", "placement=" + placement);
            // Interstitials take no callback, so when none is ready nothing happens beyond the
            // log.
            if (VoodooSauce.IsInterstitialAvailable())
            {
                VoodooSauce.ShowInterstitial(null);
            }
        }

        public static void DoCharge(string productId)
        {
            AppStore.Purchase(productId, (string result) =>
            {
                if (null != PayCallback.payCallback)
                {
                    PayCallback.payCallback(result);
                }
            });
        }
    }

    /// <summary>
    /// Purchase results, "1_" + product id when paid.
    /// </summary>
    public static class PayCallback
    {
        public static Action<string> payCallback;
    }

    public static class PointType
    {
        public enum Video
        {
            DoubleConfirm = 20
        }

        public enum Interstitial
        {
            EndOfGame = 30
        }
    }

    public static class VideoAdPlacement
    {
        public const int FreeUpgrade = 23;
    }
}
