// Stand-in for the GameAnalytics SDK: GameAnalytics, which here prints each event instead of sending it.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Debug.Log("GameAnalytics initialized");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Debug.Log("GameAnalytics progression " + progressionStatus + " " + progression01);
        }

        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics design " + eventName);
        }
    }
}
