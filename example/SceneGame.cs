/*
 * Builds the "Game" scene in code when its registered builder runs. It creates the camera that
 * carries the edge triggers, the controller, the map and the prefabs it places, the ball with its
 * physics and renderers, the effects, rewards and background, and then the canvas and tutorials.
 * BuildGame hands one text holder to BuildCanvas and BuildTutorials, and both fill its fields as
 * they make labels. Buttons are made through Build.Btn, so the click command can find them by the
 * method name they call. Placeholders runs only after all explicit wiring, because it fills just
 * the fields that are still null.
 */
using System.Collections.Generic;
using IxviRa;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The "Game" scene: camera and edges, the controller and map with their prefabs, the ball, the
/// game's canvas with its panels and dialogs, tutorials, rewards, background and texts.
/// </summary>
public static class SceneGame
{
    public static void BuildGame()
    {
        // Camera with the side and bottom edges riding on it.
        Camera cam = Scenes.NewMainCamera();
        // The follow target is assigned further down, once the ball exists.
        GameCamera follow = cam.gameObject.AddComponent<GameCamera>();
        GameController gc = Obj("GameController").AddComponent<GameController>();
        // The edges are children of the camera, so they move with it; each is a trigger box 0.5
        // wide and 40 tall.
        gc.LeftEdge = Edge("LeftEdge", cam.transform, EdgePosition.Left);
        gc.RightEdge = Edge("RightEdge", cam.transform, EdgePosition.Right);
        gc.BottomEdge = Obj("BottomEdge", cam.transform);
        gc.BottomEdge.AddComponent<BottomEdge>();
        // The bottom edge is the same kind of trigger turned sideways: 40 wide and 0.5 tall.
        Trigger(gc.BottomEdge, new Vector2(40, 0.5f));
        // Destination is a hidden root object with a trigger 40 wide and 1 tall; it is not
        // parented to the camera.
        gc.Destination = Obj("Destination", null, false);
        gc.Destination.AddComponent<Destination>();
        Trigger(gc.Destination, new Vector2(40, 1));
        // The confetti objects start hidden and get no components here.
        gc.ConfettiLeft = Obj("ConfettiLeft", null, false);
        gc.ConfettiRight = Obj("ConfettiRight", null, false);

        // The map and the prefabs it places.
        MapManager map = Obj("MapManager").AddComponent<MapManager>();
        // The map's container is the MapManager's own transform.
        map.Map = map.transform;
        map.NodePref = NodePrefab();
        // Both line prefabs share a 6 by 0.4 trigger box and differ only in the script they carry.
        map.AccelerateAreaPref = Prefab("AccelerateArea", new Vector2(6, 0.4f), typeof(AccelerateArea));
        map.DecelerateLinePref = Prefab("DecelerateLine", new Vector2(6, 0.4f), typeof(DecelerateArea));
        // The obstacles pass a null script, so they are bare trigger boxes: 0.8 square and 1.6 by
        // 0.4.
        map.ObstaclePref = Prefab("Obstacle", new Vector2(0.8f, 0.8f), null);
        map.Obstacle2Pref = Prefab("Obstacle2", new Vector2(1.6f, 0.4f), null);
        GameObject accBall = Obj("AccelerateBall");
        accBall.AddComponent<AccelerateBall>();
        // The accelerate ball is a trigger circle with the default radius.
        accBall.AddComponent<CircleCollider2D>().isTrigger = true;
        Engine.MakePrefab(accBall);
        map.AccelerateBallPref = accBall;

        // The ball, its rope and its effects.
        GameObject ballObj = Obj("Ball");
        // The ball is tagged so that it can be found by tag.
        ballObj.tag = "Ball";
        Ball ball = ballObj.AddComponent<Ball>();
        Rigidbody2D body = ballObj.AddComponent<Rigidbody2D>();
        // Half gravity plus some drag slow the ball's fall and swing.
        body.gravityScale = 0.5f;
        body.drag = 0.6f;
        // The rope joint starts disabled. The look command names its connected body only when the
        // ball reports Connected.
        ballObj.AddComponent<DistanceJoint2D>().enabled = false;
        // The collider's 0.25 radius is solid, unlike the node's 0.3 trigger.
        ballObj.AddComponent<CircleCollider2D>().radius = 0.25f;
        // The sprite of this renderer is what the look command prints as the ball's skin.
        ball.BallDisplay = Obj("Display", ballObj.transform).AddComponent<SpriteRenderer>();
        ball.Trail = Obj("Trail", ballObj.transform).AddComponent<TrailRenderer>();
        GameObject lineObj = Obj("Line", ballObj.transform);
        ball.Line = lineObj.AddComponent<BallLine>();
        // The line keeps a reference back to the ball and draws through its own LineRenderer.
        ball.Line.BallRef = ball;
        ball.Line.Line = lineObj.AddComponent<LineRenderer>();
        follow.FollowTarget = ballObj;

        BallEffect effect = Obj("BallEffect").AddComponent<BallEffect>();
        // The Animator sits on Ray, two levels below BallEffect (BallEffect, FireRay, Ray).
        GameObject ray = Obj("Ray", Obj("FireRay", effect.transform).transform);
        effect.FireRayAnic = ray.AddComponent<Animator>();
        // RayIn and RayOut are looks only; no field refers to them.
        Obj("RayIn", ray.transform).AddComponent<SpriteRenderer>();
        Obj("RayOut", ray.transform).AddComponent<SpriteRenderer>();

        GameRewardManager reward = Obj("GameRewardManager").AddComponent<GameRewardManager>();
        // The reward text prefab carries its Animator and AniEvent on the root and its TextMesh on
        // a child named "Text".
        GameObject rewardText = Obj("RewardText");
        rewardText.AddComponent<Animator>();
        rewardText.AddComponent<AniEvent>();
        Obj("Text", rewardText.transform).AddComponent<TextMesh>();
        Engine.MakePrefab(rewardText);
        reward.RewardTextPrefab = rewardText;

        GameBackgroundController bg = Obj("Background").AddComponent<GameBackgroundController>();
        // There are three background colours.
        bg.BgColors = new List<Color> { new Color(0.2f, 0.3f, 0.5f), new Color(0.4f, 0.2f, 0.5f), new Color(0.2f, 0.5f, 0.4f) };
        bg.BgTexture = Obj("BgTexture", bg.transform).AddComponent<SpriteRenderer>();
        // A size of 6 by 20 world units covers the play area behind the ball.
        bg.BgTexture.size = new Vector2(6, 20);

        // The text holder is filled first by the canvas and then by the tutorials. Its remaining
        // fields get hidden placeholders under an inactive root, so the look command never lists
        // them.
        MultilingualForGameScene texts = Obj("Multilingual").AddComponent<MultilingualForGameScene>();
        GameUIController ui = BuildCanvas(texts);
        BuildTutorials(texts, ui);
        Placeholders(texts, Obj("UnusedTexts", null, false).transform);
    }

    /// <summary>
    /// Makes a camera-borne edge with its side and a tall, thin trigger box.
    /// </summary>
    static GameObject Edge(string name, Transform cam, EdgePosition position)
    {
        GameObject go = Obj(name, cam);
        go.AddComponent<Edge>().Position = position;
        Trigger(go, new Vector2(0.5f, 40));
        return go;
    }

    static void Trigger(GameObject go, Vector2 size)
    {
        // Every trigger in this scene is made here: a box of the given size that detects overlaps
        // without colliding.
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = true;
    }

    // A trigger area with its script; an obstacle holds none.
    static GameObject Prefab(string name, Vector2 size, System.Type script)
    {
        GameObject go = Obj(name);
        // A null script leaves the prefab with only its trigger box.
        if (script != null)
        {
            go.AddComponent(script);
        }
        Trigger(go, size);
        Engine.MakePrefab(go);
        return go;
    }

    /// <summary>
    /// Builds the node prefab: a static trigger circle with a display tree of three styles and two
    /// arrays of variant objects.
    /// </summary>
    static GameObject NodePrefab()
    {
        GameObject root = Obj("Node");
        root.tag = "Node";
        Node node = root.AddComponent<Node>();
        node.NodeAnic = root.AddComponent<Animator>();
        // A static body stays fixed in place while the ball moves around it.
        root.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        CircleCollider2D col = root.AddComponent<CircleCollider2D>();
        col.radius = 0.3f;
        col.isTrigger = true;
        Transform display = Obj("Display", root.transform).transform;
        node.UnstablesDisplay = new GameObject[3];
        node.SnipesDisplay = new GameObject[3];
        // The names count from 1 and the arrays from 0. For example, i = 2 makes Style-2 with its
        // Outline, and stores Unstable-2 and Snipe-2 at index 1. Everything in this loop starts
        // hidden.
        for (int i = 1; i <= 3; i++)
        {
            Obj("Outline", Obj("Style-" + i, display, false).transform, false);
            node.UnstablesDisplay[i - 1] = Obj("Unstable-" + i, display, false);
            node.SnipesDisplay[i - 1] = Obj("Snipe-" + i, display, false);
        }
        Engine.MakePrefab(root);
        return root;
    }

    /// <summary>
    /// Builds the game canvas and its controller as separate root objects. It makes the status
    /// bars, the pause dialog, the win, fail and finish panels, the skin and coin dialogs, and the
    /// rating dialog, and fills the UI controller and the text holder as it goes.
    /// </summary>
    static GameUIController BuildCanvas(MultilingualForGameScene texts)
    {
        Transform canvas = Ui("Canvas", null).transform;
        GameUIController ui = Obj("GameUIController").AddComponent<GameUIController>();

        // DialogObj makes the black backdrop hidden, with the Animator and AniEvent used to show
        // it.
        ui.UIBlackBg = DialogObj("UIBlackBg", canvas);
        ui.StatusContent = (RectTransform)Ui("StatusContent", canvas).transform;
        ui.DialogInputObstacle1 = Ui("DialogInputObstacle1", canvas, false);
        ui.FingerAni = Finger("FingerAni", canvas);
        // Both PauseButton and Resume call SetPause. The pause dialog starts hidden, so at first
        // only PauseButton counts for "click SetPause".
        ui.PauseButton = Btn("PauseButton", canvas, ui, "SetPause").gameObject;

        GameObject status = Ui("LevelStatus", ui.StatusContent);
        ui.LevelModeUIObjs = new[] { status };
        ui.ProgressHighlight = Img("ProgressHighlight", status.transform);
        ui.LevelTitle = Label("LevelTitle", status.transform);
        // The status coins label is kept in a local so that it can be listed first in CoinsTexts
        // below.
        Text coins = Label("Coins", status.transform);

        GameObject challenge = Ui("ChallengeStatus", ui.StatusContent);
        ui.ChallengeModeUIObjs = new[] { challenge };
        ui.CurrentScore = Label("CurrentScore", challenge.transform);
        ui.BestScore = Label("BestScore", challenge.transform);
        texts.LableBestScore = Label("LableBestScore", challenge.transform);
        ui.AddPerfectScoreText = Label("AddPerfectScoreText", challenge.transform);
        // The perfect-score label gets its own Animator.
        ui.AddPerfectScoreText.gameObject.AddComponent<Animator>();

        ui.PauseDialog = DialogObj("PauseDialog", canvas);
        texts.PauseDialogTitle = Label("Title", ui.PauseDialog.transform);
        Btn("Resume", ui.PauseDialog.transform, ui, "SetPause");
        // Each button's caption is a "Text" child of the button, and the text holder gets that
        // label.
        texts.PauseDialogReplay = Label("Text", Btn("Replay", ui.PauseDialog.transform, ui, "Replay").transform);
        texts.PauseDialogQuit = Label("Text", Btn("Quit", ui.PauseDialog.transform, ui, "Quit").transform);

        // The win panel starts hidden, like the fail and finish panels below.
        ui.WinPanelForLevelsMode = Ui("WinPanelForLevelsMode", canvas, false);
        Transform win = ui.WinPanelForLevelsMode.transform;
        ui.TitleInLevelsModeWinPanel = Ui("TitleInLevelsModeWinPanel", win);
        texts.WinDialogTitle = Label("Text", ui.TitleInLevelsModeWinPanel.transform);
        ui.AdsBtnInWinPanel = Btn("AdsBtnInWinPanel", win, ui, "OnAdsForCoinsBtnInWinPanelClick").gameObject;
        ui.RewardCoinsTextInWinPanel = Label("RewardCoins", ui.AdsBtnInWinPanel.transform);
        ui.CoinsLableInWinPanel = Ui("CoinsLableInWinPanel", win);
        Text winCoins = Label("Coins", ui.CoinsLableInWinPanel.transform);
        texts.WinDialogNext = Label("Text", Btn("Next", win, ui, "NextLevel").transform);
        // CoinsTexts lists the status bar's coins first and the win panel's coins second.
        ui.CoinsTexts = new[] { coins, winCoins };

        ui.FailPanelForLevelsMode = Ui("FailPanelForLevelsMode", canvas, false);
        Transform fail = ui.FailPanelForLevelsMode.transform;
        texts.FailDialogTitle = Label("Title", fail);
        ui.DesInLevelsModeFailPanel = Label("Des", fail);
        // The continue button gets a Button with no listener here. Its three children start
        // hidden.
        ui.ContinueButtonInLevelsModeFailPanel = Ui("ContinueButton", fail);
        ui.ContinueButtonInLevelsModeFailPanel.AddComponent<Button>();
        Transform cont = ui.ContinueButtonInLevelsModeFailPanel.transform;
        ui.VideoIconInContinueButton = Ui("VideoIcon", cont, false);
        ui.ContinueTextInContinueButton = Ui("ContinueText", cont, false);
        texts.FailDialogContinue = Label("Text", ui.ContinueTextInContinueButton.transform);
        ui.ReplayInContinueButton = Ui("ReplayInContinueButton", cont, false);
        texts.FailDialogReplay1 = Label("Text", ui.ReplayInContinueButton.transform);
        // Several panels have a Replay button. The click command counts only the ones that are
        // active, in screen order.
        ui.ReplayInLevelsModeFailPanel = Btn("Replay", fail, ui, "Replay").gameObject;
        texts.FailDialogReplay2 = Label("Text", ui.ReplayInLevelsModeFailPanel.transform);
        Btn("Quit", fail, ui, "Quit");

        ui.FinishPanelForChallengeMode = Ui("FinishPanelForChallengeMode", canvas, false);
        Transform finish = ui.FinishPanelForChallengeMode.transform;
        texts.FinishDialogDes = Label("Des", finish);
        ui.ScoreInChallengeModeFinishPanel = Label("Score", finish);
        // The new-best marker starts hidden, and it is the only entry in NewElesInFinishPanel.
        GameObject newBest = Ui("NewBest", finish, false);
        texts.FinishDialogNewScore = Label("Text", newBest.transform);
        ui.NewElesInFinishPanel = new[] { newBest };
        texts.FinishDialogReplay = Label("Text", Btn("Replay", finish, ui, "Replay").transform);
        Btn("Quit", finish, ui, "Quit");

        ui.NewSkinDialog = DialogObj("NewSkinDialog", canvas);
        Transform skin = ui.NewSkinDialog.transform;
        texts.NewSkinDialogTitle = Label("Title", skin);
        texts.NewSkinDialogDes = Label("Des", skin);
        ui.IconInNewSkinDialog = Img("Icon", skin);
        ui.TryNewSkinBtnInNewSkinDialog = Btn("TryNewSkin", skin, ui, "TryNewBallSkin").gameObject;
        texts.NewSkinDialogTry = Label("Text", ui.TryNewSkinBtnInNewSkinDialog.transform);
        ui.TryNewSkinByCoinsBtnInNewSkinDialog = Btn("TryNewSkinByCoins", skin, ui, "TryNewBallSkinByCoins").gameObject;
        texts.NewSkinDialogTry2 = Label("Text", ui.TryNewSkinByCoinsBtnInNewSkinDialog.transform);
        ui.CoinsTextInNewSkinDialog = Label("Price", ui.TryNewSkinByCoinsBtnInNewSkinDialog.transform);
        ui.NextBtnInNewSkinDialog = Btn("Next", skin, ui, "NextLevel").gameObject;
        texts.NewSkinDialogNext = Label("Text", ui.NextBtnInNewSkinDialog.transform);

        // This dialog closes through its own setDialogVisiable rather than through the controller.
        // If that method takes one bool, a click with no argument passes true, as Build.Call does.
        ui.NotEnoughCoinsDialog = Dialog<Dialog>("NotEnoughCoinsDialog", canvas);
        Transform poor = ui.NotEnoughCoinsDialog.transform;
        texts.NotEnoughDialogTitle = Label("Title", poor);
        texts.NotEnoughDialogContent = Label("Content", poor);
        ui.RewardCoinsTextInNotEnoughCoinsDialog = Label("RewardCoins", Btn("AdsBtn", poor, ui, "OnClickAdsBtnInNotEnoughCoinsDialog").transform);
        Btn("Close", poor, ui.NotEnoughCoinsDialog, "setDialogVisiable");

        // The rating dialog has five star buttons, each with an Image on the same object.
        EvaluationDialog rate = Dialog<EvaluationDialog>("EvaluationDialog", canvas);
        rate.DefaultRateStartColor = new Color(0.5f, 0.5f, 0.5f);
        rate.LightRateStartColor = new Color(1, 0.8f, 0);
        rate.RateStarts = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            // All five stars call OnClickStar. If that method takes one argument, "click
            // OnClickStar 3 3" passes "3" and presses the third star. If it takes none, "click
            // OnClickStar 3" presses the third star.
            Button star = Btn("Star-" + (i + 1), rate.transform, rate, "OnClickStar");
            rate.RateStarts[i] = star.gameObject.AddComponent<Image>();
        }
        Btn("Submit", rate.transform, rate, "Submit");
        ui.EvaluationDialogRef = rate;

        // This runs last, so it fills only the controller fields not assigned above. The fills go
        // under an inactive "Unused" object.
        Placeholders(ui, Ui("Unused", canvas, false).transform);
        return ui;
    }

    /// <summary>
    /// The finger hint starts hidden. Its floating finger is active and its click finger is hidden.
    /// </summary>
    static GameObject Finger(string name, Transform parent)
    {
        GameObject go = Ui(name, parent, false);
        FingerAni finger = go.AddComponent<FingerAni>();
        finger.FloatFinger = Ui("FloatFinger", go.transform);
        finger.ClickFinger = Ui("ClickFinger", go.transform, false);
        return go;
    }

    // Level 1's finger is the game's own tap hint, which the first touch hides.
    static void BuildTutorials(MultilingualForGameScene texts, GameUIController ui)
    {
        // The tutorial dialogs get a canvas of their own, separate from the game canvas.
        Transform canvas = Ui("TutorialCanvas", null).transform;
        TutorialsManager tm = Obj("TutorialsManager").AddComponent<TutorialsManager>();
        // The new-player tutorial reuses the controller's FingerAni object, so both refer to the
        // same hint.
        tm.TutorialForNewPlayer = ui.FingerAni;

        Dialog newPlayer = Dialog<Dialog>("TutorialTextForNewPlayer", canvas);
        tm.TutorialTextForNewPlayer = newPlayer.gameObject;
        texts.TextTutorialForNewPlayerTitle1 = Label("Title1", newPlayer.transform);
        texts.TextTutorialForNewPlayerContent1 = Label("Content1", newPlayer.transform);
        tm.Step1ImgInTutorialTextForNewPlayer = Img("Step1Img", newPlayer.transform);
        texts.TextTutorialForNewPlayerContent2 = Label("Content2", newPlayer.transform);
        texts.TextTutorialForNewPlayerTitle2 = Label("Title2", newPlayer.transform);
        texts.TextTutorialForNewPlayerContent3 = Label("Content3", newPlayer.transform);
        // The sprite is made directly and given only a name.
        tm.NewControlImgForStpe1InTutorialTextForNewPlayer = new Sprite { name = "NewControlImg" };

        Dialog highlight = Dialog<Dialog>("TutorialForHighlightNode", canvas);
        tm.TutorialForHighlightNode = highlight.gameObject;
        Dialog perfect = Dialog<Dialog>("TutorialForPerfect", canvas);
        tm.TutorialForPerfect = perfect.gameObject;
        texts.TextTutorialForPerfectTitle = Label("Title", perfect.transform);
        texts.TextTutorialForPerfect = Label("Content", perfect.transform);

        // Each tutorial dialog gets an OK button that closes that same dialog. AllOKTexts keeps
        // the order new player, highlight, perfect.
        List<Text> oks = new List<Text>();
        foreach (Dialog d in new[] { newPlayer, highlight, perfect })
        {
            oks.Add(Label("Text", Btn("OK", d.transform, d, "setDialogVisiable").transform));
        }
        texts.AllOKTexts = oks.ToArray();

        // The world tutorials are hidden objects under a plain "Tutorials" root, not under a
        // canvas, and each one carries a TextMesh child.
        Transform world = Obj("Tutorials").transform;
        tm.TutorialForDiffrentSizeNode = Obj("TutorialForDiffrentSizeNode", world, false);
        // The different-size tutorial also holds a plain "Node" child for the text holder.
        texts.TextTutorialDifSizeBall = Obj("Text", tm.TutorialForDiffrentSizeNode.transform).AddComponent<TextMesh>();
        texts.NodeInTutorialDifSizeBall = Obj("Node", tm.TutorialForDiffrentSizeNode.transform);
        // The out parameter writes the hidden tutorial object straight into the manager's field,
        // and the returned TextMesh goes to the text holder.
        texts.TextTutoriallUnstableNode = WorldTutorial("TutorialForUnstableNode", world, out tm.TutorialForUnstableNode);
        texts.TextTutoriallSnipeNode = WorldTutorial("TutorialForSnipeNode", world, out tm.TutorialForSnipeNode);
        texts.TextTutoriallObstacle = WorldTutorial("TutorialForObstacle", world, out tm.TutorialForObstacle);
        texts.TextTutoriallAccLine = WorldTutorial("TutorialForAccelerateLine", world, out tm.TutorialForAccelerateLine);
        texts.TextTutoriallAccBall = WorldTutorial("TutorialForAccelerateBall", world, out tm.TutorialForAccelerateBall);
        texts.TextTutoriallDecLine = WorldTutorial("TutorialForDecelerateLine", world, out tm.TutorialForDecelerateLine);
    }

    /// <summary>
    /// Makes one hidden world tutorial with a "Text" TextMesh child, and returns the object through
    /// the out parameter.
    /// </summary>
    static TextMesh WorldTutorial(string name, Transform parent, out GameObject tutorial)
    {
        tutorial = Obj(name, parent, false);
        return Obj("Text", tutorial.transform).AddComponent<TextMesh>();
    }
}
