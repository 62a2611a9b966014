/*
 * Level-mode tests on the one started game shared by the "Game" collection. Each test opens a
 * level through OpenLevel and then drives it by event notifications, button clicks and simulated
 * time. It checks panels, stored prefs, analytics log lines and the active scene. Because the
 * game, its log and its prefs carry over between tests, log counts are read before an action and
 * compared after it. Prefs a test changes, such as RemoveAds or CurrentBallSkin, are set back at
 * its end.
 */
using System.Linq;
using EasyMessageSystem;
using UnityEngine;
using Xunit;
using static GameFixture;

[Collection("Game")]
public class LevelTests
{
    /// <summary>
    /// The shared fixture, used here only to count matching log lines written since the process
    /// started.
    /// </summary>
    readonly GameFixture game;

    public LevelTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void StartLevelsModeOpensLevelOneWithItsMapTitleTutorialAndTheBallHooked()
    {
        // Read before opening, since earlier tests may already have started level 1; exactly one
        // more Start line is expected.
        int starts = game.LogCount("GameAnalytics progression Start 1");
        OpenLevel(1);
        Assert.Equal("关卡 1", Text("Canvas/StatusContent/LevelStatus/LevelTitle"));
        Assert.True(Shown("TutorialTextForNewPlayer"));
        Assert.Equal(LevelsManager.Instance.GetLevelModeMapConfig(1).NodeCount + 1, Engine.Objects().Count(o => o.GetComponent<Node>() != null));
        Assert.True(TheBall.Connected);
        // The ball begins hooked to a node between 1 and 2.5 units high.
        Assert.InRange(TheBall.DistanceJoint.connectedBody.transform.position.y, 1f, 2.5f);
        Assert.Equal(starts + 1, game.LogCount("GameAnalytics progression Start 1"));
        Assert.Contains("shown: Canvas/FingerAni", Program.Run("look"));
        // A tap removes the tutorial's finger animation from the screen.
        Program.Run("tap");
        Assert.DoesNotContain("FingerAni", Program.Run("look"));

        // Level mode's colour bands are 50 high; the blend into the next colour ends at the edge.
        Camera.main.transform.position = new Vector3(0, 49.98f, Camera.main.transform.position.z);
        // One frame lets the background controller recolour the camera for its new height; at
        // 49.98 each channel must be within 0.02 of BgColors[1].
        Engine.Frame();
        Color next = Find<GameBackgroundController>().BgColors[1];
        Assert.Equal(next.r, Camera.main.backgroundColor.r, 0.02f);
        Assert.Equal(next.g, Camera.main.backgroundColor.g, 0.02f);
        Assert.Equal(next.b, Camera.main.backgroundColor.b, 0.02f);
    }

    [Fact]
    public void WinStoresTheNextLevelShowsTheWinPanelAndNextOpensIt()
    {
        OpenLevel(2);
        // Counted after opening, so that only the win's Complete line is measured.
        int completes = game.LogCount("GameAnalytics progression Complete 2");
        Win();
        Assert.Equal(3, PlayerPrefs.GetInt("GameDataManager.NextLevel", 0));
        Assert.True(Shown("WinPanelForLevelsMode"));
        Assert.True(Shown("ConfettiLeft"));
        Assert.Equal(completes + 1, game.LogCount("GameAnalytics progression Complete 2"));
        // A second win notification must not move the stored next level past 3.
        Win();
        Assert.Equal(3, PlayerPrefs.GetInt("GameDataManager.NextLevel", 0));

        Click("NextLevel");
        // Gives the reloaded scene a moment to set its title.
        Play(0.1f);
        Assert.Equal("关卡 3", Text("Canvas/StatusContent/LevelStatus/LevelTitle"));
    }

    [Fact]
    public void WinningLevelThreeOpensTheRatingDialogAndFiveStarsOrTheRateButtonOpenTheStorePage()
    {
        OpenLevel(3);
        Win();
        // 1.1 seconds of play let the rating dialog appear after the win.
        Play(1.1f);
        Assert.True(Shown("EvaluationDialog"));
        Click("OnClickStar 4");
        Click("Submit");
        // The count is absolute, so no earlier test in this process may have opened an https link;
        // Submit adds the first.
        Assert.Equal(1, game.LogCount("Application.OpenURL https://"));
        Play(0.05f);
        Assert.False(Shown("EvaluationDialog"));
        OpenStart();
        Click("GoAppStore");
        Assert.Equal(2, game.LogCount("Application.OpenURL https://"));

        // Winning level 5 shows no rating dialog in the same 1.1 seconds.
        OpenLevel(5);
        Win();
        Play(1.1f);
        Assert.False(Shown("EvaluationDialog"));
    }

    [Fact]
    public void RewardLevelOffersItsSkinForCoinsOrTheNotEnoughCoinsDialog()
    {
        OpenLevel(4);
        // 50 coins are too few, and nothing is taken; the later drop from 500 to 400 shows the
        // skin costs 100.
        Coins = 50;
        Win();
        Play(1.1f);
        Assert.True(Shown("NewSkinDialog"));
        Assert.Equal("ball_1", Object("Icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Click("TryNewBallSkinByCoins");
        Assert.True(Shown("NotEnoughCoinsDialog"));
        Assert.Equal(50, Coins);

        Coins = 500;
        // Set to 0 first, so the later value of 1 can only come from this purchase.
        PlayerPrefs.SetInt("GameDataManager.UnlockBallSkin-1", 0);
        Click("TryNewBallSkinByCoins");
        Play(0.1f);
        Assert.Equal(400, Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("GameDataManager.UnlockBallSkin-1", 0));
        Assert.Equal("1", PlayerPrefs.GetString("GameDataManager.CurrentBallSkin", ""));
        // Buying the skin moves on to level 5, and the ball shows the new skin.
        Assert.Equal("关卡 5", Text("Canvas/StatusContent/LevelStatus/LevelTitle"));
        Assert.Contains(", skin ball_1", Program.Run("look"));
        // Resets the chosen skin so that later tests see the default ball.
        PlayerPrefs.SetString("GameDataManager.CurrentBallSkin", "");
    }

    [Fact]
    public void BallOutOfBoundsFailsAfterTwoSecondsAndContinueBringsItBack()
    {
        OpenLevel(1);
        EventManager.instance.notify("Ball.ReleaseConnectedTarget");
        GameController gc = Find<GameController>();
        // Frames run until the controller itself judges the ball out of bounds, so the delay below
        // is timed from that frame.
        while (!gc.IsPositionOut(TheBall.transform.position))
        {
            Engine.Frame();
        }
        // 1.9 seconds and then 0.2 more bracket the two-second delay before the fail panel.
        Play(1.9f);
        Assert.False(Shown("FailPanelForLevelsMode"));
        Play(0.2f);
        Assert.True(Shown("FailPanelForLevelsMode"));
        Assert.Equal(GameStatus.Fail, gc.CurrentGameStatus);

        Click("ContinueGame");
        Assert.False(Shown("FailPanelForLevelsMode"));
        // After 0.6 seconds play has resumed, with the ball moving up, and exactly one
        // ContinueGame:1 line is logged.
        Play(0.6f);
        Assert.Equal(GameStatus.Playing, gc.CurrentGameStatus);
        Assert.True(TheBall.BallRigidbody.velocity.y > 0);
        Assert.Equal(1, game.LogCount("ContinueGame:1"));

        // Released with nothing hooked, the ball fails again within 5 seconds; Replay then logs
        // one more Fail line and reloads the scene with a new GameController.
        EventManager.instance.notify("Ball.ReleaseConnectedTarget");
        Play(5f);
        Assert.True(Shown("FailPanelForLevelsMode"));
        int fails = game.LogCount("GameAnalytics progression Fail 1");
        Click("Replay");
        Play(0.1f);
        Assert.Equal(fails + 1, game.LogCount("GameAnalytics progression Fail 1"));
        Assert.NotSame(gc, Find<GameController>());
    }

    [Fact]
    public void ContinuePastTheAdsLevelNeedsARewardVideo()
    {
        // Level 21, one past the ads level of 20 that the fixture's remote config supplies.
        OpenLevel(FetchedAdsBeginLevel + 1);
        EventManager.instance.notify("Ball.ReleaseConnectedTarget");
        Play(5f);
        Assert.True(Shown("FailPanelForLevelsMode"));
        Assert.True(Shown("VideoIcon"));
        // The panel stays while the reward video plays and is gone within 0.5 seconds.
        Click("ContinueGameAfterAds");
        Assert.True(Shown("FailPanelForLevelsMode"));
        Play(0.5f);
        Assert.False(Shown("FailPanelForLevelsMode"));
    }

    [Fact]
    public void PauseStopsTimeResumeRestartsItAndReplayAndQuitLoadTheirScenes()
    {
        OpenLevel(1);
        Click("SetPause true");
        Assert.True(Shown("PauseDialog"));
        Vector3 before = TheBall.transform.position;
        Play(1f);
        // While paused, a full second of frames leaves the ball exactly where it was.
        Assert.Equal(before, TheBall.transform.position);
        Click("SetPause false");
        Play(0.2f);
        Assert.NotEqual(before, TheBall.transform.position);

        GameController first = Find<GameController>();
        Click("SetPause true");
        Click("Replay");
        Play(0.1f);
        Assert.Equal("Game", Scene);
        Assert.NotSame(first, Find<GameController>());
        // Replay from the pause dialog must set the time scale back to 1.
        Assert.Equal(1f, Time.timeScale);

        Click("SetPause true");
        Click("Quit");
        Play(0.1f);
        Assert.Equal("Start", Scene);
    }

    [Fact]
    public void AfterTheLastLevelTheStartScreenExpectsMoreLevels()
    {
        // Without ads, so that this win past the ads level shows no interstitial.
        PlayerPrefs.SetInt("GameDataManager.RemoveAds", 1);
        // 54 is the last level, so Next after winning it returns to the start screen.
        OpenLevel(54);
        Win();
        Play(1.1f);
        Click("NextLevel");
        Play(0.1f);
        Assert.Equal("Start", Scene);
        Assert.True(Shown("ExpectMoreLevels"));
        // Turns ads back on for later tests.
        PlayerPrefs.SetInt("GameDataManager.RemoveAds", 0);
    }
}
