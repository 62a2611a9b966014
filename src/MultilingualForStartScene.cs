/*
 * Fills the start scene's mode buttons, dialog texts and yes/no buttons from the shared text
 * tables whenever the language is applied.
 */
using CommonCode;
using UnityEngine;
using UnityEngine.UI;

public class MultilingualForStartScene : Multilingual {

    [Header("按钮")]
    public Text ButtonLevelsMode;
    public Text ButtonChallengeMode;
    public Text ButtonLockChallengeMode;
    public Text ButtonRate;
    /// <summary>
    /// These arrays gather the yes and no buttons so that one loop gives each group the same text.
    /// </summary>
    public Text[] YesButtons;
    public Text[] NoButtons;

    [Header("对话框")]
    public Text BallStyleDialogTitle;
    public Text SettingsDialogTitle;
    public Text StoreDialogTitle;
    public Text ExpectMoreLevelsDialogTitle;
    public Text ExpectMoreLevelsDialogContent;
    public Text BuyBallStyleDialogTitle;
    public Text BuyBallStyleDialogContent;
    public Text NotEnoughDialogTitle;
    public Text NotEnoughDialogContent;
    public Text CoinsDialogTitle;

    public MultilingualForStartScene() {
    }

    protected override void UpdateGameLanguage ()
    {
        ButtonLevelsMode.text = GetTextByTextID("levels");
        ButtonChallengeMode.text = GetTextByTextID("challenge");
        // The lock text is a format string whose {0} receives the unlock level plus one, so a
        // ChallengeModeUnlockLevel of 10 shows 11; a translation that uses {1} would throw
        // FormatException.
        ButtonLockChallengeMode.text = string.Format(GetTextByTextID("lock_challenge_mode_text"),
            LevelsManager.Instance.ChallengeModeUnlockLevel + 1);
        ButtonRate.text = GetTextByTextID("rate");

        BallStyleDialogTitle.text = GetTextByTextID("ball_style");
        SettingsDialogTitle.text = GetTextByTextID("settings");
        ExpectMoreLevelsDialogTitle.text = GetTextByTextID("congratulations");
        ExpectMoreLevelsDialogContent.text = GetTextByTextID("expect_more_levels_content");
        StoreDialogTitle.text = GetTextByTextID("store");
        // The buy dialog reuses the ball_style title shown on the skin dialog.
        BuyBallStyleDialogTitle.text = GetTextByTextID("ball_style");
        BuyBallStyleDialogContent.text = GetTextByTextID("sure_to_buy_ball_style");
        // The coins id serves as the title of both the not-enough dialog and the coins dialog.
        NotEnoughDialogTitle.text = GetTextByTextID("coins");
        NotEnoughDialogContent.text = GetTextByTextID("not_enough_coins");
        CoinsDialogTitle.text = GetTextByTextID("coins");

        foreach (Text t in YesButtons) {
            t.text = GetTextByTextID("yes");
        }
        foreach (Text t in NoButtons) {
            t.text = GetTextByTextID("no");
        }
    }
}
