/*
 * Registers the scene builders by name and builds the "Main" and "Start" scenes; the "Game"
 * builder is in SceneGame. Program.Start calls Register and then loads "Main", so the
 * name-to-builder map must be filled before any load. Each builder makes root objects, puts the
 * game components on them, and fills their fields in code. Buttons are made through Build.Btn so
 * that the click command can match them by method name. Placeholders fills only fields still null,
 * so each call comes after the explicit assignments it must not replace.
 */
using System.Collections.Generic;
using IxviRa;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The engine's part of the scenes "Main", "Start" and "Game": each builder makes in code the
/// objects that scene holds, with the game's own components, wired as the scene wires them.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // The scene names here must match those that SceneManager.LoadScene is given.
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterScene("Start", BuildStart);
        Engine.RegisterScene("Game", SceneGame.BuildGame);
    }

    /// <summary>
    /// Both scene builders use this camera. It is tagged MainCamera and set 10 units back on z, so
    /// it looks toward the z = 0 plane where the objects sit.
    /// </summary>
    public static Camera NewMainCamera()
    {
        GameObject go = Obj("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        return go.AddComponent<Camera>();
    }

    /// <summary>
    /// The loading scene holds the progress bar image, the loading label, the audio manager and the
    /// toast canvas.
    /// </summary>
    static void BuildMain()
    {
        NewMainCamera();
        Transform canvas = Ui("Canvas", null).transform;

        Main main = Obj("Main").AddComponent<Main>();
        main.ProgressBar = Img("ProgressBar", canvas);

        MultilingualForMainScene texts = Obj("Multilingual").AddComponent<MultilingualForMainScene>();
        texts.LableLoading = Label("LableLoading", canvas);

        GameObject audio = Obj("AudioManager");
        AudioManager am = audio.AddComponent<AudioManager>();
        am.BgmPlayer = Obj("Bgm", audio.transform).AddComponent<AudioSource>();
        am.SoundPlayer = Obj("Sound", audio.transform).AddComponent<AudioSource>();
        Placeholders(am, audio.transform);

        GameObject toastCanvas = Ui("ToastCanvas", null);
        ToastCanvas toast = toastCanvas.AddComponent<ToastCanvas>();
        // The toast starts hidden. When active, the look command lists it by the name "Toast".
        toast.Toast = Ui("Toast", toastCanvas.transform, false);
        toast.ToastText = Label("ToastText", toast.Toast.transform);
    }

    static void BuildStart()
    {
        Camera cam = NewMainCamera();
        Transform canvas = Ui("Canvas", null).transform;
        StartUIController ui = Obj("StartUIController").AddComponent<StartUIController>();
        MultilingualForStartScene texts = Obj("Multilingual").AddComponent<MultilingualForStartScene>();

        // The start screen's buttons.
        texts.ButtonLevelsMode = Label("Text", Btn("LevelsButton", canvas, ui, "StartLevelsMode").transform);
        Transform challenge = Btn("ChallengeButton", canvas, ui, "StartChallengeMode").transform;
        texts.ButtonChallengeMode = Label("Text", challenge);
        // The lock overlay is an active child of the challenge button, and it holds two labels.
        ui.LockChallengeMode = Ui("LockChallengeMode", challenge);
        texts.ButtonLockChallengeMode = Label("ButtonLockChallengeMode", ui.LockChallengeMode.transform);
        ui.TextInLockChallengeMode = Label("TextInLockChallengeMode", ui.LockChallengeMode.transform);
        texts.ButtonRate = Label("Text", Btn("RateButton", canvas, ui, "GoAppStore").transform);
        Btn("SettingsButton", canvas, ui, "SetSettingsDialogVisiable");
        Btn("BallSkinsButton", canvas, ui, "SetBallSkinsDialogVisiable");
        ui.StoreButton = Btn("StoreButton", canvas, ui, "SetStoreVisiable").gameObject;
        ui.RestoreButton = Btn("RestoreButton", canvas, ui, "OnRestoreClick").gameObject;
        ui.SoundButton = Btn("SoundButton", canvas, ui, "OnSoundButtonClick").gameObject;
        // On and Off are both active children here. The look command lists them by name wherever
        // they are shown.
        Ui("On", ui.SoundButton.transform);
        Ui("Off", ui.SoundButton.transform);
        ui.VibratorButton = Btn("VibratorButton", canvas, ui, "OnVibratorButtonClick").gameObject;
        Ui("On", ui.VibratorButton.transform);
        Ui("Off", ui.VibratorButton.transform);
        // The coins button starts hidden, and the button that opens the coins dialog sits inside
        // it. A click can reach that button only once CoinsButton is shown.
        ui.CoinsButton = Ui("CoinsButton", canvas, false);
        Text coins = Label("Coins", ui.CoinsButton.transform);

        // The dialogs it shows.
        ui.SettingsDialog = DialogObj("SettingsDialog", canvas);
        texts.SettingsDialogTitle = Label("Title", ui.SettingsDialog.transform);
        // VibratorBtnInSettings is a plain UI object with no Button.
        ui.VibratorBtnInSettings = Ui("VibratorBtnInSettings", ui.SettingsDialog.transform);
        Btn("RemoveAdsButton", ui.SettingsDialog.transform, ui, "RemoveAds");
        Btn("RestoreInSettings", ui.SettingsDialog.transform, ui, "OnRestoreClick");

        ui.ExpectMoreLevels = DialogObj("ExpectMoreLevels", canvas);
        texts.ExpectMoreLevelsDialogTitle = Label("Title", ui.ExpectMoreLevels.transform);
        texts.ExpectMoreLevelsDialogContent = Label("Content", ui.ExpectMoreLevels.transform);
        Btn("Close", ui.ExpectMoreLevels.transform, ui, "SetExpectMoreLevelsDialogVisiable");

        ui.Store = DialogObj("Store", canvas);
        texts.StoreDialogTitle = Label("Title", ui.Store.transform);

        ui.BallSkinsInfoForOldPlayerDialog = DialogObj("BallSkinsInfoForOldPlayerDialog", canvas);
        Btn("Close", ui.BallSkinsInfoForOldPlayerDialog.transform, ui, "SetBallSkinsInfoForOldPlayerDialogVisiable");

        // This dialog is closed by its own setDialogVisiable, not by the controller.
        ui.NewControlInfoDialog = Dialog<Dialog>("NewControlInfoDialog", canvas);
        Btn("Close", ui.NewControlInfoDialog.transform, ui.NewControlInfoDialog, "setDialogVisiable");

        // Only the OpenCoinsDialog button and the dialog's own buttons refer to this coins dialog;
        // no controller field does.
        Dialog coinsDialog = Dialog<Dialog>("CoinsDialog", canvas);
        Btn("OpenCoinsDialog", ui.CoinsButton.transform, coinsDialog, "setDialogVisiable");
        texts.CoinsDialogTitle = Label("Title", coinsDialog.transform);
        ui.CoinsTextInCoinsDialog = Label("Reward", coinsDialog.transform);
        Btn("AdsForCoinsButton", coinsDialog.transform, ui, "OnAdsForCoinsBtnClick");
        Btn("Close", coinsDialog.transform, coinsDialog, "setDialogVisiable");

        ui.BuyBallStyleDialog = Dialog<Dialog>("BuyBallStyleDialog", canvas);
        texts.BuyBallStyleDialogTitle = Label("Title", ui.BuyBallStyleDialog.transform);
        texts.BuyBallStyleDialogContent = Label("Content", ui.BuyBallStyleDialog.transform);
        Transform yes = Btn("Yes", ui.BuyBallStyleDialog.transform, ui, "OnBuyBallStyleBtnClick").transform;
        Transform no = Btn("No", ui.BuyBallStyleDialog.transform, ui.BuyBallStyleDialog, "setDialogVisiable").transform;
        // The Yes and No captions are one-element arrays.
        texts.YesButtons = new[] { Label("Text", yes) };
        texts.NoButtons = new[] { Label("Text", no) };

        // Unlike the game scene's version, the reward label here sits in the dialog itself, not on
        // the ads button.
        ui.NotEnoughCoinsDialog = Dialog<Dialog>("NotEnoughCoinsDialog", canvas);
        texts.NotEnoughDialogTitle = Label("Title", ui.NotEnoughCoinsDialog.transform);
        texts.NotEnoughDialogContent = Label("Content", ui.NotEnoughCoinsDialog.transform);
        ui.CoinsTextInNotEnoughCoinsDialog = Label("Reward", ui.NotEnoughCoinsDialog.transform);
        Btn("AdsForCoinsButton", ui.NotEnoughCoinsDialog.transform, ui, "OnAdsForCoinsBtnClick");
        Btn("Close", ui.NotEnoughCoinsDialog.transform, ui.NotEnoughCoinsDialog, "setDialogVisiable");

        // The skins list and its item prefab.
        ui.BallSkinsDialog = DialogObj("BallSkinsDialog", canvas);
        texts.BallStyleDialogTitle = Label("Title", ui.BallSkinsDialog.transform);
        ui.CoinsInBallSkinsDialog = Ui("CoinsInBallSkinsDialog", ui.BallSkinsDialog.transform);
        Text coinsInSkins = Label("Coins", ui.CoinsInBallSkinsDialog.transform);
        // The list controller sits inside the skins dialog, and its item prefab refers back to it.
        BallSkinsListController list = Obj("BallSkinsListController", ui.BallSkinsDialog.transform).AddComponent<BallSkinsListController>();
        list.ItemsContainer = Ui("Items", ui.BallSkinsDialog.transform).transform;
        list.ItemPrefab = SkinItemPrefab(list);
        // CoinsTexts lists the start screen's coins first and the skins dialog's coins second.
        ui.CoinsTexts = new[] { coins, coinsInSkins };

        // The decorative ball swinging round its node.
        ui.UIOPosition = Ui("UIOPosition", canvas).transform;
        // The marker sits at the horizontal centre and 70% of the screen height. On a 1080 by 1920
        // screen it lands at (540, 1344).
        ui.UIOPosition.position = new Vector3(Screen.width / 2f, Screen.height * 0.7f, 0);
        // The node is a static body at the origin, and the ball hangs from it one unit below
        // through a distance joint.
        GameObject node = Obj("FalseNode");
        Rigidbody2D nodeBody = node.AddComponent<Rigidbody2D>();
        nodeBody.bodyType = RigidbodyType2D.Static;
        ui.FalseNode = node.transform;
        GameObject ball = Obj("FalseBall");
        ball.transform.position = new Vector3(0, -1, 0);
        Rigidbody2D ballBody = ball.AddComponent<Rigidbody2D>();
        // A drag of 1 damps the swing of the false ball.
        ballBody.drag = 1f;
        DistanceJoint2D joint = ball.AddComponent<DistanceJoint2D>();
        joint.connectedBody = nodeBody;
        ui.FalseBall = ball.transform;
        ui.Line = Obj("Line").AddComponent<LineRenderer>();
    }

    static GameObject SkinItemPrefab(BallSkinsListController list)
    {
        // The item prefab is a root UI object that gets its button, image, hidden label and hidden
        // price.
        GameObject root = Ui("BallSkinsListItem", null);
        BallSkinsListItem item = root.AddComponent<BallSkinsListItem>();
        // The click goes straight to item.OnClick, not through Btn, so this button has no entry in
        // Build.Wired.
        root.AddComponent<Button>().onClick.AddListener(item.OnClick);
        item.BallSkinsListControllerRef = list;
        item.SkinImg = Img("SkinImg", root.transform);
        // The price object is hidden inside the hidden label, so the coins text shows only when
        // both are active.
        item.Lable = Ui("Lable", root.transform, false);
        item.LableText = Label("LableText", item.Lable.transform);
        item.PriceObj = Ui("PriceObj", item.Lable.transform, false);
        item.CoinsText = Label("CoinsText", item.PriceObj.transform);
        // The material is made directly and given only the name "Unknow".
        item.SkinImgMaterialOnUnknow = new Material { name = "Unknow" };
        Engine.MakePrefab(root);
        return root;
    }
}
