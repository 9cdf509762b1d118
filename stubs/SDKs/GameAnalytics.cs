// Stand-in for the game analytics SDK: events are logged.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        /// <summary>
        /// Only logged; the SDK itself records the event and sends it to the GameAnalytics service.
        /// </summary>
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score)
        {
            Debug.Log("GameAnalytics.Progression " + status + " " + progression01 + " " + score);
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02)
        {
            Debug.Log("GameAnalytics.Progression " + status + " " + progression01 + " " + progression02);
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score)
        {
            Debug.Log("GameAnalytics.Progression " + status + " " + progression01 + " " + progression02 + " " + score);
        }

        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics.Design " + eventName);
        }
    }
}
