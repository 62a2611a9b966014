/*
 * Forwards message-system analytics events to the GameAnalytics SDK. The constructor subscribes
 * the handlers and runs when the static Instance is first created, while Init separately starts
 * the SDK. Each handler reads the message's string parameter as the progression name or design
 * event id.
 */
using EasyMessageSystem;
using UnityEngine;
using GameAnalyticsSDK;

public class GameAnalytics {

    public static GameAnalytics Instance = new GameAnalytics();

    /// <summary>
    /// EventManager.instance must already exist, because this registration runs during static
    /// initialization of the class.
    /// </summary>
    public GameAnalytics() {
        EventManager.instance.register("Analytics.LevelStart", OnLevelStart);
        EventManager.instance.register("Analytics.LevelFail", OnLevelFail);
        EventManager.instance.register("Analytics.LevelComplete", OnLevelComplete);
        EventManager.instance.register("Analytics.CommonEvent", CommonEvent);
    }

    public void Init() {
        GameAnalyticsSDK.GameAnalytics.Initialize();
    }

    public void OnLevelStart(EventMessage msg) {
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, msg.getParam<string>());
    }

    public void OnLevelFail(EventMessage msg) {
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, msg.getParam<string>());
    }

    public void OnLevelComplete(EventMessage msg) {
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, msg.getParam<string>());
    }

    public void CommonEvent(EventMessage msg) {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(msg.getParam<string>());
    }

}
