/*
 * Drives the start screen's shop, ad and purchase buttons through the shared game fixture and
 * checks coins, stored prefs and what is shown. Each test first writes the prefs it relies on,
 * opens the start screen, then clicks handler names as the command line does, using Play to let
 * time pass for delayed work. Tests that change the skin or the ads flag reset them at the end, so
 * the next test in the Game collection starts from the usual settings.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static GameFixture;

[Collection("Game")]
public class ShopTests
{
    readonly GameFixture game;

    public ShopTests(GameFixture game)
    {
        this.game = game;
    }

    static BallSkinsListItem Item(string id)
    {
        // Finds the list row for a skin ID in the open skins dialog; First throws if that row is
        // missing, which is why tests play a short time after opening the dialog.
        return Find<BallSkinsListController>().Items.First(i => i.Skin.ID == id);
    }

    [Fact]
    public void SkinBoughtInTheShopIsUnlockedSelectedAndWornInGame()
    {
        // At next level 13 the player is below level 18, which unlocks skin 4, and skin 6 is
        // marked locked, so it must be bought for 600 coins.
        PlayerPrefs.SetInt("GameDataManager.NextLevel", 13);
        PlayerPrefs.SetInt("GameDataManager.UnlockBallSkin-6", 0);
        Coins = 1000;
        OpenStart();
        Click("SetBallSkinsDialogVisiable true");
        Play(0.05f);
        Assert.True(Item("6").PriceObj.activeSelf);
        Assert.Equal("600", Item("6").CoinsText.text);
        // Skin 4 is unlocked by a level rather than by coins, so its label names that level in
        // Chinese.
        Assert.Equal("关卡 18", Item("4").LableText.text);

        Click("OnClick 6");
        Assert.True(Shown("BuyBallStyleDialog"));
        Click("OnBuyBallStyleBtnClick");
        // The 600 coins come off the 1000, and the unlock is stored at once, before any time
        // passes.
        Assert.Equal(400, Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("GameDataManager.UnlockBallSkin-6", 0));
        Play(0.1f);
        Assert.Equal(Zh("selected"), Item("6").LableText.text);
        Assert.True(Item("6").Lable.activeSelf);

        // Selecting skin 1 stores it as the current skin and hides skin 6's selected label;
        // clicking 6 again makes skin 6 the one carried into the level.
        Click("OnClick 1");
        Assert.Equal("1", PlayerPrefs.GetString("GameDataManager.CurrentBallSkin", ""));
        Assert.False(Item("6").Lable.activeSelf);
        Click("OnClick 6");

        Click("StartLevelsMode");
        Play(0.2f);
        Assert.Contains(", skin ball_6", Program.Run("look"));
        // Wearing skin 6 gives the ball a polygon collider and a trail colour other than white.
        Assert.IsType<PolygonCollider2D>(TheBall.GetComponent<Collider2D>());
        Assert.NotEqual(Color.white, TheBall.Trail.startColor);
        // Clears the current skin so later tests start with the default ball.
        PlayerPrefs.SetString("GameDataManager.CurrentBallSkin", "");
    }

    [Fact]
    public void BuyableSkinWithoutEnoughCoinsOpensTheNotEnoughCoinsDialogAndLockedOnesIgnoreClicks()
    {
        PlayerPrefs.SetInt("GameDataManager.NextLevel", 13);
        PlayerPrefs.SetInt("GameDataManager.UnlockBallSkin-6", 0);
        // Ten coins cannot pay for skin 6, and at next level 13 skin 4 is still locked by level,
        // so clicking skin 4 opens neither dialog.
        Coins = 10;
        OpenStart();
        Click("SetBallSkinsDialogVisiable true");
        Play(0.05f);
        Click("OnClick 4");
        Assert.False(Shown("NotEnoughCoinsDialog"));
        Assert.False(Shown("BuyBallStyleDialog"));
        Click("OnClick 6");
        Assert.True(Shown("NotEnoughCoinsDialog"));
    }

    [Fact]
    public void RewardVideoAddsHundredCoinsOnTheStartScreenAndTwoHundredOnTheWinPanel()
    {
        Coins = 100;
        OpenStart();
        Click("setDialogVisiable true");
        Assert.True(Shown("CoinsDialog"));
        // The reward on the start screen adds 100 coins; the one in the win panel below adds 200
        // and then hides its button.
        Click("OnAdsForCoinsBtnClick");
        Play(0.5f);
        Assert.Equal(200, Coins);

        OpenLevel(2);
        Win();
        Click("OnAdsForCoinsBtnInWinPanelClick");
        Play(0.5f);
        Assert.Equal(400, Coins);
        Assert.Equal("400", Text("Canvas/WinPanelForLevelsMode/CoinsLableInWinPanel/Coins"));
        Assert.False(Shown("AdsBtnInWinPanel"));
    }

    [Fact]
    public void RewardVideoStillLoadingGivesAToast()
    {
        OpenStart();
        Click("setDialogVisiable true");
        Click("OnAdsForCoinsBtnClick");
        // The second click comes before the reward video is ready, so it shows the loading toast
        // instead, and the toast is gone after 2.1 seconds.
        Click("OnAdsForCoinsBtnClick");
        Assert.True(Shown("Toast"));
        Assert.Equal(Zh("reward_video_is_loading"), Text("ToastCanvas/Toast/ToastText"));
        Play(2.1f);
        Assert.False(Shown("Toast"));
    }

    [Fact]
    public void RemoveAdsNeedsAPaidPurchaseAndThenSetsCoinsHidesTheBannerAndThanks()
    {
        PlayerPrefs.SetInt("GameDataManager.RemoveAds", 0);
        PlayerPrefs.SetInt("GameDataManager.NextLevel", FetchedAdsBeginLevel - 1);
        Coins = 100;
        OpenStart();
        Click("SetSettingsDialogVisiable true");
        // The purchase is declined here, so neither the Remove Ads click nor a restore changes the
        // flag or the 100 coins.
        Click("RemoveAds");
        Click("OnRestoreClick");
        Assert.Equal(0, PlayerPrefs.GetInt("GameDataManager.RemoveAds", 0));
        Assert.Equal(100, Coins);

        // Paid elsewhere: a restore after the declined purchase restores it.
        UnityPurchasing.SetPaidForTest(IAPID.NoAds);
        Click("OnRestoreClick");
        Assert.Equal(1, PlayerPrefs.GetInt("GameDataManager.RemoveAds", 0));
        // A paid no-ads purchase sets the coins to 99999 and stores the flag.
        Assert.Equal(99999, Coins);
        Assert.Equal(Zh("restore_finish"), Text("ToastCanvas/Toast/ToastText"));

        PlayerPrefs.SetInt("GameDataManager.RemoveAds", 0);
        Coins = 100;
        OpenStart();
        Play(0.2f);
        // The banner must be showing before the purchase so that its hiding can be checked
        // afterwards.
        Assert.True(CommonCode.AdsManager.instance.IsBannerVisiable);
        Click("SetSettingsDialogVisiable true");
        Click("RemoveAds");
        Assert.Equal(1, PlayerPrefs.GetInt("GameDataManager.RemoveAds", 0));
        Assert.Equal(99999, Coins);
        Assert.False(CommonCode.AdsManager.instance.IsBannerVisiable);
        Assert.Equal(Zh("thanks_for_purchase"), Text("ToastCanvas/Toast/ToastText"));
        // A second click finds the flag already set and only shows the already-purchased toast.
        Click("RemoveAds");
        Assert.Equal(Zh("already_purchased"), Text("ToastCanvas/Toast/ToastText"));
        // Clears the flag and plays 2.1 seconds so the toast closes, and the next test sees
        // neither.
        PlayerPrefs.SetInt("GameDataManager.RemoveAds", 0);
        Play(2.1f);
    }
}
