/*
 * Runs the startup scene. Start initialises the SDKs and loads every CSV config into the game's
 * managers. Update then fills the progress bar until either the remote config callback or a
 * timeout sets PrepareEnterStartScene. Once that flag is set, Update checks whether in-game ads
 * should run and loads the Start scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Common;
using CommonCode;

public class Main : MonoBehaviour
{
    public Image ProgressBar;

    private float LoadingTime;
    private bool PrepareEnterStartScene;

    void Start ()
    {
        InitSDKs();
        InitGameData();
    }

    void InitSDKs()
    {
        GameAnalytics.Instance.Init();
        GameFacebookSDK.Instance.Init();
        AdsManager.instance.init(AdsID.AdmobAppID);
        AdsManager.instance.initBanner(AdsID.AdmobBannerID);
        AdsManager.instance.addRewardedVideoId(AdsID.AdmobRewardVideoID);
        AdsManager.instance.addInterstitialId(AdsID.AdmobInterstitialID);
        GameRemoteConfig.Instance.Init(OnRemoteConfigInitFinish);
        GameIAPManager.Instance.Init();
    }

    void InitGameData()
    {
        // 初始化游戏配置
        InitGameConfig();

        // 初始化关卡数据
        InitLevelData();
        FixBallSkinsForOldPlayer.FixIfNeed();

        // 初始化BallStyle数据
        InitBallSkinData();

        // 初始化多语言数据
        InitLanguageConfig();
    }

    void Update ()
    {
        if (PrepareEnterStartScene)
        {
            CheckAdsStatus();
            ProgressBar.fillAmount = 1;
            SceneManager.LoadScene("Start");
        }
        else
        {
            LoadingTime += Time.deltaTime;
            // Progress is elapsed time divided by MainSceneLoadingTime. With 3 seconds, 1.5 s
            // gives a half-filled bar, and at 3 s the timeout forces entry into the Start scene.
            float progress = LoadingTime / GlobalConfig.MainSceneLoadingTime;
            ProgressBar.fillAmount = progress;
            if (progress >= 1)
            {
                PrepareEnterStartScene = true;
                Log.i("RemoteConfigInit Timeout");
            }
        }
    }

    void InitGameConfig()
    {
        Application.targetFrameRate = 60;
        // Matches the physics step to the 60 fps target, so at that rate physics advances once per
        // rendered frame.
        Time.fixedDeltaTime = 1f / 60;
    }

    void InitLevelData()
    {
        LevelsManager.Instance.LevelsModeLevelConfig = new LevelConfig("Data/CSV/ThrowBallCSV - LevelModeLevelsConfig");
        LevelsManager.Instance.ChallengeModeUnlockLevel = 25;
        GameSkinManager.InitLevelRewardSkinData();
        LevelsManager.Instance.InitThirdObjFirstAppearData();
        LevelsManager.Instance.ChallengeModeLevelConfig = new LevelConfig("Data/CSV/ThrowBallCSV - ChallengeModeLevelsConfig");
    }

    void InitBallSkinData()
    {
        GameSkinManager.Instance.BallSkins = new BallSkinConfig("Data/CSV/ThrowBallCSV - BallSkinConfig");
    }

    void CheckMapConfig(GameMode mode, LevelConfig levelConfig)
    {
        Log.i("CheckMapConfig Begin:" + mode);
        foreach(MapConfig config in levelConfig.MapConfigs)
        {
            Log.i("LevelIndex: " + config.LevelIndex);
            MapManager.GetSceneElements(config, 0);
        }
        Log.i("CheckMapConfig Finish:" + mode);
    }

    void OnRemoteConfigInitFinish()
    {
        Log.i("OnRemoteConfigInitFinish");
        // Either this callback or the timeout in Update sets the flag, and whichever comes second
        // changes nothing.
        PrepareEnterStartScene = true;
    }

    void CheckAdsStatus()
    {
        // The ads controller is initialised only for players without the RemoveAds flag while
        // EnableMoreAds is on. It is switched on only past AdsBeginLevel: NextLevel 5 leaves it
        // off, and 6 turns it on.
        if (!GameDataManager.Instance.GetBoolValue("GameDataManager.RemoveAds"))
        {
            if (GlobalConfig.EnableMoreAds)
            {
                AdsControllerInGame.Instance.Init();
                if (GameDataManager.Instance.GetIntValue("GameDataManager.NextLevel") > GlobalConfig.AdsBeginLevel)
                {
                    AdsControllerInGame.Instance.Enable = true;
                }
            }
        }
    }

    void InitLanguageConfig()
    {
        LanguageConfig languageConfig = new LanguageConfig("Data/CSV/ThrowBallCSV - Languages");
        // Hands over the dictionary object itself, so the manager reads the same per-language maps
        // that were built from the sheet.
        GameLanguagesManager.Instance.LanguageConfigs = languageConfig.LanguageConfigs;
    }
}
