/*
 * Checks the game as the shared fixture leaves it after startup: the loaded tables and language
 * texts, the remote config and old-player handling done before the start screen, and the start
 * screen's buttons, dialogs and command parsing. Several tests read values that the fixture
 * recorded during startup, such as the time until the Start scene and the log counts. Prefs are
 * written before OpenStart because the screen reads them when it opens.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameFixture;

[Collection("Game")]
public class StartTests
{
    readonly GameFixture game;

    public StartTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void TablesLoadAsMainLoadsThem()
    {
        // The shipped tables hold 54 level rows and 9 ball skins.
        Assert.Equal(54, LevelsManager.Instance.LevelsModeLevelConfig.MapConfigs.Count);
        Assert.NotEmpty(LevelsManager.Instance.ChallengeModeLevelConfig.MapConfigs);
        Assert.Equal(9, GameSkinManager.Instance.BallSkins.Skins.Count);
        // Every constant in TextID must have non-empty text in both English and Chinese; the id is
        // passed as the failure message.
        foreach (var field in typeof(LanguageConfig.TextID).GetFields())
        {
            string id = (string)field.GetValue(null);
            Assert.False(string.IsNullOrEmpty(GameLanguagesManager.Instance.LanguageConfigs[SystemLanguage.English][id]), id);
            Assert.False(string.IsNullOrEmpty(GameLanguagesManager.Instance.LanguageConfigs[SystemLanguage.Chinese][id]), id);
        }

        // A phone whose language writes decimals with a comma reads the tables' dots the same.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Cloning InvariantCulture and swapping its separators gives a culture that writes 0.5 as
        // 0,5 without relying on any installed locale.
        CultureInfo commaDecimals = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        commaDecimals.NumberFormat.NumberDecimalSeparator = ",";
        commaDecimals.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = commaDecimals;
        try
        {
            Assert.Equal(0.5f, new BallSkinConfig("Data/CSV/ThrowBallCSV - BallSkinConfig").Skins["1"].JointAnchor.y);
            Assert.Equal(1.2f, new LevelConfig("Data/CSV/ThrowBallCSV - LevelModeLevelsConfig").MapConfigs[0].NodeSpace.x);
        }
        finally
        {
            // Restored in finally because CurrentCulture stays set for everything else that later
            // runs on this thread.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void EveryLevelAndChallengeRowBuildsAMap()
    {
        // Counts the error lines already logged, so only errors raised while building these maps
        // fail the test.
        int errors = game.LogCount("Error: ");
        foreach (MapConfig config in LevelsManager.Instance.LevelsModeLevelConfig.MapConfigs.Concat(LevelsManager.Instance.ChallengeModeLevelConfig.MapConfigs))
        {
            var elements = MapManager.GetSceneElements(config, 0);
            // Each map holds at least its nodes; the level index labels a failure.
            Assert.True(elements.Count >= config.NodeCount, config.LevelIndex);
        }
        Assert.Equal(errors, game.LogCount("Error: "));
    }

    [Fact]
    public void RemoteConfigArrivesBeforeTheThreeSecondsAndReachesGlobalConfig()
    {
        // The fixture timed the switch to Start. A time under 2.9 seconds means the fetch finished
        // before the three-second timeout that ProcessTests sees when the config file is missing.
        Assert.InRange(game.SecondsToStartScene, 0.01f, 2.9f);
        Assert.Equal(FetchedAdsBeginLevel, GlobalConfig.AdsBeginLevel);
        Assert.True(GlobalConfig.EnableGameFailIAD);
        Assert.Equal(1, game.LogCount("Facebook app activated"));
    }

    [Fact]
    public void OldPlayerFindsRewardSkinsUnlockedAndTheDialogOnce()
    {
        // Startup for an old player unlocks skins 1 and 7 but not the bought skin 6. The dialog
        // that tells the player about it appears at that launch only, and not again when the start
        // screen reopens.
        Assert.True(PlayerPrefs.GetInt("GameDataManager.UnlockBallSkin-1", 0) == 1);
        Assert.True(PlayerPrefs.GetInt("GameDataManager.UnlockBallSkin-7", 0) == 1);
        Assert.False(PlayerPrefs.GetInt("GameDataManager.UnlockBallSkin-6", 0) == 1);
        Assert.True(game.OldPlayerDialogShown);
        OpenStart();
        Assert.False(Shown("BallSkinsInfoForOldPlayerDialog"));
    }

    [Fact]
    public void StartScreenShowsItsTextsInTheStoredLanguageAndTheChallengeLock()
    {
        // At next level 1 the challenge button stays locked and names level 26; at level 26 the
        // lock is gone.
        PlayerPrefs.SetInt("GameDataManager.NextLevel", 1);
        PlayerPrefs.SetString("GameDataManager.Language", "English");
        OpenStart();
        Assert.Equal("Levels", Text("Canvas/LevelsButton/Text"));
        Assert.Contains("26", Text("Canvas/ChallengeButton/LockChallengeMode/ButtonLockChallengeMode"));
        Assert.True(Shown("LockChallengeMode"));

        PlayerPrefs.SetString("GameDataManager.Language", "Chinese");
        PlayerPrefs.SetInt("GameDataManager.NextLevel", 26);
        OpenStart();
        Assert.Equal("关卡", Text("Canvas/LevelsButton/Text"));
        Assert.False(Shown("LockChallengeMode"));

        // The decorative ball moves within half a second, stays 1.15 units from its node to two
        // decimals, and the line's second point follows it.
        Transform ball = Object("FalseBall").transform;
        Vector3 before = ball.position;
        Play(0.5f);
        Assert.NotEqual(before, ball.position);
        Assert.Equal(1.15f, Vector2.Distance(ball.position, Object("FalseNode").transform.position), 2);
        Assert.Equal(ball.position, Object("Line").GetComponent<LineRenderer>().GetPosition(1));
    }

    [Fact]
    public void SoundAndVibrationButtonsFlipPrefsIconsAndVolume()
    {
        PlayerPrefs.SetInt("GameDataManager.IsSoundOn", 1);
        PlayerPrefs.SetInt("GameDataManager.IsVibratorOn", 1);
        OpenStart();
        Assert.Equal(1f, AudioManager.instance.BgmPlayer.volume);

        // Each click flips the stored flag, swaps the On and Off icons and sets the player's
        // volume; a second click sets them back.
        Click("OnSoundButtonClick");
        Assert.Equal(0, PlayerPrefs.GetInt("GameDataManager.IsSoundOn", 1));
        string look = Program.Run("look");
        Assert.Contains("shown: Canvas/SoundButton/Off", look);
        Assert.DoesNotContain("shown: Canvas/SoundButton/On", look);
        Assert.Equal(0f, AudioManager.instance.SoundPlayer.volume);
        Click("OnSoundButtonClick");
        Assert.Equal(1f, AudioManager.instance.SoundPlayer.volume);

        Click("OnVibratorButtonClick");
        Assert.Equal(0, PlayerPrefs.GetInt("GameDataManager.IsVibratorOn", 1));
        Assert.Contains("shown: Canvas/VibratorButton/Off", Program.Run("look"));
        // Clicks vibration back on so later tests start with it enabled.
        Click("OnVibratorButtonClick");
    }

    [Fact]
    public void DialogsShowAndHide()
    {
        OpenStart();
        Click("SetSettingsDialogVisiable true");
        Assert.True(Shown("SettingsDialog"));
        // Hiding is delayed: the dialog is still shown right after the click and is gone after
        // 0.05 seconds.
        Click("SetSettingsDialogVisiable false");
        Assert.True(Shown("SettingsDialog"));
        Play(0.05f);
        Assert.False(Shown("SettingsDialog"));

        // Next level 55 is past the 54 levels in the table, so the scene stays Start and
        // ExpectMoreLevels is shown.
        PlayerPrefs.SetInt("GameDataManager.NextLevel", 55);
        Click("StartLevelsMode");
        Assert.Equal("Start", Scene);
        Assert.True(Shown("ExpectMoreLevels"));
    }

    [Fact]
    public void MistypedWaitAndUnparsedClickArgumentGetTheirFormAndTheGameGoesOn()
    {
        OpenStart();
        // A bad command answers with its usage line and changes nothing: wait needs a number of
        // seconds, and click needs an ARG and N that parse.
        Assert.Equal("wait SECONDS\n", Program.Run("wait"));
        Assert.Equal("wait SECONDS\n", Program.Run("wait x"));
        Assert.Equal("click METHOD [ARG] [N]\n", Program.Run("click SetSettingsDialogVisiable maybe"));
        int sound = PlayerPrefs.GetInt("GameDataManager.IsSoundOn", 1);
        Assert.Equal("click METHOD [ARG] [N]\n", Program.Run("click OnSoundButtonClick maybe"));
        Assert.Equal(sound, PlayerPrefs.GetInt("GameDataManager.IsSoundOn", 1));
        Assert.Equal("click METHOD [ARG] [N]\n", Program.Run("click SetSettingsDialogVisiable true x"));
        Assert.False(Shown("SettingsDialog"));
        Click("SetSettingsDialogVisiable true");
        Assert.True(Shown("SettingsDialog"));
    }
}
