/*
 * Exposes a single persistent instance that holds this game's remote setting keys and their local
 * defaults, and copies the resolved values into GlobalConfig. The first access to the type runs
 * the static constructor, which creates a scene object that survives scene loads, attaches the
 * component and fills the defaults. Init registers those defaults through the base init and copies
 * values into GlobalConfig at once. After a fetch is activated, it copies them again and then runs
 * the caller's callback once.
 */
using System;
using System.Collections.Generic;

public class GameRemoteConfig : FirebaseRemoteConfig
{
    public static GameRemoteConfig Instance =null;
    static GameRemoteConfig()
    {
        var gobj = new UnityEngine.GameObject("GameRemoteConfig");
        UnityEngine.GameObject.DontDestroyOnLoad(gobj);
        Instance = gobj.AddComponent<GameRemoteConfig>();
        // ConfigDefaults uses Add, so a second call would throw on duplicate keys; the static
        // constructor is what runs it once.
        Instance.ConfigDefaults();
    }
    public class RemoteConfigKey
    {
        //test
        public const string RemoteConfigTest = "RemoteConfigTest";
        //是否显示更多游戏
        public const string EnableMoreAds = "EnableMoreAds";
        public const string EnableGameFailIAD = "EnableGameFailIAD";

        public const string AdsBeginLevel = "AdsBeginLevel";
        public const string MoreAds_IADCdTime = "MoreAds_IADCdTime";
        public const string BallForceWhenContinueGame = "BallForceWhenContinueGame";
    }
    /// <summary>
    /// getDefaults returns this dictionary itself, and the base init registers it with Remote
    /// Config.
    /// </summary>
    public Dictionary<string, object> defaults = new Dictionary<string, object>();

    public void ConfigDefaults() {
        //本地默认值
        defaults.Add(RemoteConfigKey.RemoteConfigTest, "LocalDefaltValue");

        defaults.Add(RemoteConfigKey.AdsBeginLevel, 8);
        defaults.Add(RemoteConfigKey.EnableMoreAds, 1);
        defaults.Add(RemoteConfigKey.EnableGameFailIAD, 0);
        defaults.Add(RemoteConfigKey.MoreAds_IADCdTime, 60);
        defaults.Add(RemoteConfigKey.BallForceWhenContinueGame, 9);
    }

    public override Dictionary<string, object> getDefaults()
    {
        return defaults;
    }

    Action OnInitFinishAction;
    public void Init(Action onInitFinishAction) {
        this.OnInitFinishAction = onInitFinishAction;
        init(OnInitFinish);
        // Runs before any fetch finishes, so GlobalConfig is filled from the values available now,
        // such as the defaults registered by init.
        UpdateLocalConfig();
    }
    void OnInitFinish() {
        UpdateLocalConfig();
        if (OnInitFinishAction != null) {
            try
            {
                OnInitFinishAction();
            }
            catch (Exception e)
            {
                // The exception is logged rather than rethrown, so the callback reference is still
                // cleared below.
                Log.e("OnInitFinishAction Error " + e);
            }
            OnInitFinishAction = null;
        }
    }
    void UpdateLocalConfig() {
        Log.i("GameRemoteConfig.UpdateLocalConfig RemoteConfigTest " + Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(RemoteConfigKey.RemoteConfigTest).StringValue);
        Log.i("GameRemoteConfig.UpdateLocalConfig EnableMoreAds " + Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(RemoteConfigKey.EnableMoreAds).LongValue);
        // Only a value of exactly 1 enables the flag; the default 1 gives true, while 0 or 2 give
        // false.
        GlobalConfig.EnableMoreAds = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(GameRemoteConfig.RemoteConfigKey.EnableMoreAds).LongValue == 1;
        GlobalConfig.EnableGameFailIAD = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(GameRemoteConfig.RemoteConfigKey.EnableGameFailIAD).LongValue == 1;
        // Settings are stored as numbers and read back as longs, then cast to int; the default 8
        // yields AdsBeginLevel 8.
        GlobalConfig.AdsBeginLevel = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(RemoteConfigKey.AdsBeginLevel).LongValue;
        GlobalConfig.BallForceWhenContinueGame = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(RemoteConfigKey.BallForceWhenContinueGame).LongValue;
    }
}
