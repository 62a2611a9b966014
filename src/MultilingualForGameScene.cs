/*
 * Fills the game scene's tutorial, button and dialog texts from the shared text tables each time
 * the language is applied. Every referenced Text and TextMesh is set from a fixed text id, with
 * several ids reused across dialogs. One tutorial object is also moved to suit the English or
 * Chinese layout.
 */
using CommonCode;
using UnityEngine;
using UnityEngine.UI;

public class MultilingualForGameScene : Multilingual {

    [Header("组件")]
    public Text LableBestScore;
    /// <summary>
    /// Every entry gets the same "ok" text, so any number of OK buttons can be listed here.
    /// </summary>
    public Text[] AllOKTexts;

    [Header("教程")]
    public TextMesh TextTutorialDifSizeBall;
    /// <summary>
    /// Not a text: its position is set per language further down.
    /// </summary>
    public GameObject NodeInTutorialDifSizeBall;
    public TextMesh TextTutoriallUnstableNode;
    public TextMesh TextTutoriallSnipeNode;
    public TextMesh TextTutoriallObstacle;
    public TextMesh TextTutoriallAccLine;
    public TextMesh TextTutoriallDecLine;
    public TextMesh TextTutoriallAccBall;
    public Text TextTutorialForNewPlayerTitle1;
    public Text TextTutorialForNewPlayerContent1;
    public Text TextTutorialForNewPlayerContent2;
    public Text TextTutorialForNewPlayerTitle2;
    public Text TextTutorialForNewPlayerContent3;
    public Text TextTutorialForPerfectTitle;
    public Text TextTutorialForPerfect;

    [Header("对话框")]
    public Text PauseDialogTitle;
    public Text PauseDialogReplay;
    public Text PauseDialogQuit;
    public Text WinDialogTitle;
    public Text WinDialogNext;
    public Text NewWinDialogNext;
    public Text FailDialogTitle;
    public Text FailDialogReplay1;
    public Text FailDialogReplay2;
    public Text FailDialogContinue;
    public Text FinishDialogDes;
    public Text FinishDialogReplay;
    public Text FinishDialogNewScore;
    public Text NewSkinDialogTitle;
    public Text NewSkinDialogDes;
    public Text NewSkinDialogTry;
    public Text NewSkinDialogTry2;
    public Text NewSkinDialogNext;

    public Text TimeoutDialogTitle;
    public Text AddTimeBtnInTimeoutDialog;

    public Text NotEnoughDialogTitle;
    public Text NotEnoughDialogContent;

    protected override void UpdateGameLanguage () {

        // Each assignment looks up its id in the current language's table, so a missing id or an
        // unassigned field stops the update with an exception and leaves the remaining texts
        // unchanged.
        foreach(Text t in AllOKTexts) {
            t.text = GetTextByTextID("ok");
        }

        PauseDialogTitle.text = GetTextByTextID("pause");
        PauseDialogReplay.text = GetTextByTextID("replay");
        PauseDialogQuit.text = GetTextByTextID("quit");

        WinDialogTitle.text = GetTextByTextID("win_dialog_title");
        WinDialogNext.text = GetTextByTextID("next");
        NewWinDialogNext.text = GetTextByTextID("next");

        FailDialogTitle.text = GetTextByTextID("fail_dialog_title");
        // Both replay buttons of the fail dialog, like those of the pause and finish dialogs, use
        // the same replay id.
        FailDialogReplay1.text = GetTextByTextID("replay");
        FailDialogReplay2.text = GetTextByTextID("replay");
        FailDialogContinue.text = GetTextByTextID("continue_game");

        FinishDialogDes.text = GetTextByTextID("finish_dialog_des");
        FinishDialogReplay.text = GetTextByTextID("replay");
        FinishDialogNewScore.text = GetTextByTextID("finish_dialog_new_score");

        NewSkinDialogTitle.text = GetTextByTextID("newskin_dialog_title");
        NewSkinDialogDes.text = GetTextByTextID("newskin_dialog_des");
        NewSkinDialogTry.text = GetTextByTextID("try_new_skin");
        NewSkinDialogTry2.text = GetTextByTextID("try_new_skin");
        NewSkinDialogNext.text = GetTextByTextID("next");

        TextTutorialDifSizeBall.text = GetTextByTextID("tutorial_dif_size_ball");
        TextTutoriallUnstableNode.text = GetTextByTextID("tutorial_unstable_node");
        TextTutoriallSnipeNode.text = GetTextByTextID("tutorial_snipe_node");
        TextTutoriallObstacle.text = GetTextByTextID("tutorial_obstacle");
        TextTutoriallAccLine.text = GetTextByTextID("tutorial_acc_line");
        TextTutoriallDecLine.text = GetTextByTextID("tutorial_dec_line");
        TextTutoriallAccBall.text = GetTextByTextID("tutorial_acc_ball");
        // Both new-player tutorial titles use the same tutorial id.
        TextTutorialForNewPlayerTitle1.text = GetTextByTextID("tutorial");
        TextTutorialForNewPlayerContent1.text = GetTextByTextID("tutorial_newplayer_1_new_control");
        TextTutorialForNewPlayerContent2.text = GetTextByTextID("tutorial_newplayer_2_new_control");
        TextTutorialForNewPlayerTitle2.text = GetTextByTextID("tutorial");
        TextTutorialForNewPlayerContent3.text = GetTextByTextID("tutorial_newplayer_3");
        TextTutorialForPerfectTitle.text = GetTextByTextID("perfect");
        TextTutorialForPerfect.text = GetTextByTextID("tutorial_newplayer_perfect");
        // Only English and Chinese move the node; in any other language it keeps whatever position
        // it last had.
        switch (CurrentLanguage) {
            case SystemLanguage.English:
                // English places the node at x 0.69, to the right of the Chinese position at x
                // -0.47, while y stays 0.21 in both; assigning a Vector2 also sets z to 0.
                NodeInTutorialDifSizeBall.transform.localPosition = new Vector2(0.69f, 0.21f);
                break;
            case SystemLanguage.Chinese:
                NodeInTutorialDifSizeBall.transform.localPosition = new Vector2(-0.47f, 0.21f);
                break;
        }

        TimeoutDialogTitle.text = GetTextByTextID("timeout");
        AddTimeBtnInTimeoutDialog.text = GetTextByTextID("add_time");

        // This not-enough-coins dialog reuses the coins id as its title, as the start scene does.
        NotEnoughDialogTitle.text = GetTextByTextID("coins");
        NotEnoughDialogContent.text = GetTextByTextID("not_enough_coins");
    }
}
