/*
 * Gathers build-wide switches and tuning values. The const members are fixed at compile time,
 * while the static ones can be changed at runtime; Main reads EnableMoreAds, AdsBeginLevel and
 * MainSceneLoadingTime while starting up.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalConfig
{
    public const bool Release = true;
    public const bool IsChinesePublishingVersion = false;

    public const bool NeedCheckLevelConfig = false;

    public const bool UseRemoteConfig = true;

    public const bool UseTestIAP = false;

    public const string AppIDForiOS = "0000000000";
    
    //广告
    public const bool EnableAds = true;
    public static bool EnableMoreAds = true;
    public static bool EnableGameFailIAD = true;//游戏失败时展示插页
    /// <summary>
    /// Main turns in-game ads on only when the saved next level is greater than this value, so with
    /// 5 they start once NextLevel reaches 6.
    /// </summary>
    public static int AdsBeginLevel = 5;//第5关开始展示插页

    //统计
    public const bool EnableGameAnalytics = true;

    //store，策划换皮肤，不需要真实购买
    public const bool EnableStore = false;

    public const float PerfectAngle = 10f;

    //渴望变发财的火柴人模式
    public const bool StickManMode = false;
    //奖币
    public const bool EnableCoins = true;
    public const int CoinsAfterWatchingStartSceneAds = 100;
    public const int CoinsAfterWatchingWinPanelAds = 200;
    public const int CoinsAfterWatchingNotEnoughDialogAds = 100;
    public const int CoinsForTimeoutContinue = 100;//超时后付钱继续游戏
    public const int RewardTimeAfterAds = 15;//看广告后增加15秒
    public const bool EnableTimeLimitMode = false;

    public const SystemLanguage DefaultLanguage = SystemLanguage.Chinese;

    public const int TimeForBeginner = 30;
    public static int BallForceWhenContinueGame = 9;
    public static int ContinueTimesPerLevel = 99;

    /// <summary>
    /// Matches the two language dictionaries that LanguageConfig builds; a language added here has
    /// no text unless LanguageConfig also loads a column for it.
    /// </summary>
    public static HashSet<SystemLanguage> SupportedLanguage = new HashSet<SystemLanguage>() { SystemLanguage.English, SystemLanguage.Chinese};

    public const bool OldVersionControll = false;
    public const int LoopLevel = -1;

    public static bool IsiPhoneX
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Seconds the loading bar in Main takes to fill; when it is full, the Start scene loads
    /// whether or not remote config has answered.
    /// </summary>
    public const float MainSceneLoadingTime = 3;
}
