/*
 * Drives the in-game UI for challenge and level modes: Awake subscribes to game events, Start
 * hides the other mode's widgets, and the handlers show win, fail and finish panels and update
 * score, progress and coin texts. Coins, best score, next level and skin unlocks are read and
 * written through GameDataManager keys. Each reward video is requested by first registering a
 * finish and cancel handler pair, where whichever handler fires unregisters both, and then sending
 * Ads.PlayRewardVideo. Dialogs show by activation plus an Animator trigger, and hide by a trigger
 * with deactivation deferred to an AniEvent callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonCode;
using EasyMessageSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameUIController : MessageSystemBehaviour
{
    [Header("通用UI")]
    public GameObject PauseDialog;
    public GameObject UIBlackBg;
    public GameObject PauseButton;
    public GameObject FingerAni;

    public GameObject NewSkinDialog;
    public Image IconInNewSkinDialog;
    public GameObject TryNewSkinBtnInNewSkinDialog;
    public GameObject TryNewSkinByCoinsBtnInNewSkinDialog;
    public Text CoinsTextInNewSkinDialog;
    public GameObject NextBtnInNewSkinDialog;

    /// <summary>
    /// Activated for the one-second delay before the new-skin or evaluation dialog appears, and
    /// deactivated when that delay ends.
    /// </summary>
    public GameObject DialogInputObstacle1;

    public RectTransform StatusContent;

    /// <summary>
    /// Opened by a failed coin purchase or by Game.ShowNotEnoughCoinsDialog; its ad button can add
    /// coins through OnClickAdsBtnInNotEnoughCoinsDialog.
    /// </summary>
    public Dialog NotEnoughCoinsDialog;
    public Text RewardCoinsTextInNotEnoughCoinsDialog;

    /// <summary>
    /// Every text in this array shows the same stored coin total, and RefreshCoinsText rewrites all
    /// of them at once.
    /// </summary>
    public Text[] CoinsTexts;
    
    // 通用文本
    private SystemLanguage CurrentLanguage;

    // 输入
    private InputHelper PlayerInput;


    /// <summary>
    /// The objects in LevelModeUIObjs are deactivated when the scene starts in challenge mode.
    /// </summary>
    [Header("关卡模式UI")]
    public GameObject[] LevelModeUIObjs;
    /// <summary>
    /// Its fillAmount is set straight from the Game.UpdateProgress value, so that value is expected
    /// to lie between 0 and 1.
    /// </summary>
    public Image ProgressHighlight;
    public Text LevelTitle;
    
    public GameObject WinPanelForLevelsMode;
    public GameObject NewWinPanelForLevelsMode;
    public GameObject TitleInNewLevelsModeWinPanel;
    public GameObject TitleInLevelsModeWinPanel;

    public GameObject FailPanelForLevelsMode;
    /// <summary>
    /// Shows a FailInfos entry chosen by the persisted FailInfoIndex.
    /// </summary>
    public Text DesInLevelsModeFailPanel;
    /// <summary>
    /// Its click listener is rebuilt on every level-mode fail: a free continue, a continue after a
    /// video, or a replay.
    /// </summary>
    public GameObject ContinueButtonInLevelsModeFailPanel;
    public GameObject VideoIconInContinueButton;
    public GameObject ContinueTextInContinueButton;
    public GameObject ReplayInContinueButton;
    /// <summary>
    /// Standalone replay button; hidden when the continue button itself becomes the replay button.
    /// </summary>
    public GameObject ReplayInLevelsModeFailPanel;
    /// <summary>
    /// Filled by each Start in the stored language.
    /// </summary>
    private List<string> FailInfos = new List<string>();

    public Text WinTitleInNewWinPanel;
    public GameObject AdsBtnInNewWinPanel;
    public GameObject AdsBtnInWinPanel;
    public Text RewardCoinsTextInNewWinPanel;
    public Text RewardCoinsTextInWinPanel;
    public GameObject CoinsLableInWinPanel;

    public Dialog EvaluationDialogRef; 

    /// <summary>
    /// The objects in ChallengeModeUIObjs are deactivated when the scene starts in level mode.
    /// </summary>
    [Header("挑战模式UI")]
    public GameObject[] ChallengeModeUIObjs;
    public Text CurrentScore;
    public Text BestScore;
    public GameObject FinishPanelForChallengeMode;
    /// <summary>
    /// Activated once the animated score passes the best score read in Start.
    /// </summary>
    public GameObject[] NewElesInFinishPanel;
    public Text ScoreInChallengeModeFinishPanel;
    public Text AddPerfectScoreText;

    // 分数影响游戏玩法的关键数据
    private int OriginBestScore;
    /// <summary>
    /// Latest score from Game.UpdateScore; the target that GameDisplayScore climbs toward.
    /// </summary>
    private int GameScore;
    /// <summary>
    /// Number currently shown; it only ever increases, by at least 1 per 0.05 s tick while below
    /// GameScore.
    /// </summary>
    private int GameDisplayScore;

    /// <summary>
    /// Update dereferences PlayerInput every frame, so the helper has to be created here before the
    /// first Update.
    /// </summary>
    private void Awake()
    {
        InitInput();

        RegisterEvent("Game.Win",OnGameWin);
        RegisterEvent("Game.Fail",OnGameFail);
        RegisterEvent("Game.UpdateProgress",UpdateProgress);
        RegisterEvent("Game.UpdateScore",UpdateScore);
        RegisterEvent("Game.AddPerfectScore",AddPerfectScore);
        RegisterEvent("Game.ShowNotEnoughCoinsDialog",ShowNotEnoughCoinsDialog);
        RegisterEvent("Game.SetPauseButonVisiable",SetPauseButonVisiable);
        // This message maps to the EventMessage overload of RefreshCoinsText, which only forwards
        // to the parameterless one.
        RegisterEvent("Game.RefreshGameSceneCoinsText",RefreshCoinsText);
    }

    private void Update()
    {
        // Polls touch state each frame; touch downs reach OnPlayerTouchDown through the delegate
        // assigned in InitInput.
        PlayerInput.touchInput();
    }

    private void InitInput()
    {
        PlayerInput = new InputHelper();
        PlayerInput.onTouchDown = OnPlayerTouchDown;
    }

    #region 输入回调
    private void OnPlayerTouchDown(Vector3 position)
    {
        // Any touch hides the finger hint that ContinueGame shows after a continue.
        FingerAni.SetActive(false);
    }

    private void ShowNotEnoughCoinsDialog(EventMessage msg)
    {
        NotEnoughCoinsDialog.setDialogVisiable(true);
    }

    private void SetPauseButonVisiable(EventMessage msg)
    {
        // The message parameter is the wanted visibility of the pause button.
        PauseButton.SetActive(msg.getParam<bool>());
    }
    #endregion

    void Start()
    {
        // The language has to be loaded first, because InitFailInfos and both mode initialisers
        // look up texts through GetTextByTextID, which indexes by CurrentLanguage.
        InitLanguage();
        InitFailInfos();

        // Captured once before play, so UpdateScoreTexts compares against the record from before
        // this run even if the stored value changes during it.
        OriginBestScore = GameDataManager.Instance.GetIntValue("GameDataManager.BestScore");

        // Each mode hides the other mode's widgets; any other mode leaves both sets as they are.
        switch (GameSceneConfig.Instance.Mode)
        {
            case GameMode.ChallengeMode:
                InitChallengeModeUI();
                break;
            case GameMode.LevelMode:
                InitLevelModeUI();
                break;
            default:
                break;
        }

        // After 0.1 s, if a banner ad is showing, the pause button moves up 105 units; an anchored
        // y of 0 becomes 105.
        StartCoroutine(CoroutineHelper.CoroutineDelay(0.1f, ()=> 
        {
            if (IsBannerVisiable())
            {
                var rect = PauseButton.GetComponent<RectTransform>();
                Vector2 pos = rect.anchoredPosition;
                pos.y += 105f;
                rect.anchoredPosition = pos;
            }
        }));

        // On iPhone X the top edge of StatusContent is pulled down 85 units by lowering
        // offsetMax.y.
        if (GlobalConfig.IsiPhoneX)
        {
            var offset = StatusContent.offsetMax;
            offset.y -= 85;
            StatusContent.offsetMax = offset;
        }

        // Starts the endless score-animation loop, which runs for as long as this behaviour keeps
        // its coroutines running.
        StartCoroutine(UpdateScoreTexts());
    }

    private void InitLanguage()
    {
        string curLanguageStr = GameDataManager.Instance.GetStringValue("GameDataManager.Language");
        // Enum.Parse throws if the stored string is null or not a SystemLanguage name, and that
        // would end Start before any UI is set up.
        CurrentLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), curLanguageStr);
    }

    private void InitFailInfos()
    {
        FailInfos.Add(GetTextByTextID("fail_dialog_des_3"));
    }

    private void InitChallengeModeUI()
    {
        foreach (GameObject gameObject in LevelModeUIObjs)
        {
            gameObject.SetActive(false);
        }

        // Builds text of the form "<best_score text> : 120" from the stored best score.
        BestScore.text = GetTextByTextID("best_score") + " : " + GameDataManager.Instance.GetIntValue("GameDataManager.BestScore").ToString();
    }

    private void InitLevelModeUI()
    {
        foreach (GameObject gameObject in ChallengeModeUIObjs)
        {
            gameObject.SetActive(false);
        }

        SetLevelTitle(GameSceneConfig.Instance.LevelIndex);
        // Reward amounts are shown with a leading '+', giving '+50' for a reward of 50.
        RewardCoinsTextInNotEnoughCoinsDialog.text = "+" + GlobalConfig.CoinsAfterWatchingNotEnoughDialogAds.ToString();
        RewardCoinsTextInNewWinPanel.text = "+" + GlobalConfig.CoinsAfterWatchingWinPanelAds;
        RewardCoinsTextInWinPanel.text = "+" + GlobalConfig.CoinsAfterWatchingWinPanelAds;

        RefreshCoinsText();
    }

    /// <summary>
    /// Plays a reward video for coins from the win panel; if none is ready, a two-second toast
    /// shows the loading text instead.
    /// </summary>
    public void OnAdsForCoinsBtnInWinPanelClick()
    {
        if (IsRewardVideoValid())
        {
            // Both handlers are registered before the play request so either outcome is caught.
            EventManager.instance.register("Ads.OnRewardVideoFinish", OnRewardVideoForCoinsInWinPanelFinish);
            EventManager.instance.register("Ads.OnRewardVideoCancel", OnRewardVideoForCoinsInWinPanelCancel);
            EventManager.instance.notify("Ads.PlayRewardVideo", null);
        }
        else
        {
            ToastCanvas.Instance.Show(GetTextByTextID("reward_video_is_loading"),2f);
        }
    }

    private void OnRewardVideoForCoinsInWinPanelFinish(EventMessage msg)
    {
        EventManager.instance.unregister("Ads.OnRewardVideoFinish", OnRewardVideoForCoinsInWinPanelFinish);
        EventManager.instance.unregister("Ads.OnRewardVideoCancel", OnRewardVideoForCoinsInWinPanelCancel);

        // After a finished video both win-panel ad buttons are hidden, so the reward cannot be
        // claimed again from this panel.
        AdsBtnInNewWinPanel.SetActive(false);
        AdsBtnInWinPanel.SetActive(false);

        // Adds the reward to the stored total, so 120 stored coins with a reward of 50 save 170,
        // then redraws every coin text.
        int coinsOri = GameDataManager.Instance.GetIntValue("GameDataManager.Coins");
        coinsOri += GlobalConfig.CoinsAfterWatchingWinPanelAds;
        GameDataManager.Instance.SetIntValue("GameDataManager.Coins", coinsOri);

        RefreshCoinsText();
    }

    private void OnRewardVideoForCoinsInWinPanelCancel(EventMessage msg)
    {
        // A cancelled video grants nothing; it only removes the handler pair.
        EventManager.instance.unregister("Ads.OnRewardVideoFinish", OnRewardVideoForCoinsInWinPanelFinish);
        EventManager.instance.unregister("Ads.OnRewardVideoCancel", OnRewardVideoForCoinsInWinPanelCancel);
    }

    private void RefreshCoinsText(EventMessage msg)
    {
        RefreshCoinsText();
    }

    private void RefreshCoinsText()
    {
        foreach (var item in CoinsTexts)
        {
            item.text = GameDataManager.Instance.GetIntValue("GameDataManager.Coins").ToString();
        }
    }

    public void Replay()
    {
        // Game.Replay is sent before the Game scene load is requested.
        EventManager.instance.notify("Game.Replay", null);

        Loading.Instance.LoadScene("Game");
    }

    public void Quit()
    {
        Loading.Instance.LoadScene("Start");
    }

    private void OnGameFail(EventMessage msg)
    {
        // Play has ended, so the finger hint and the pause button are cleared first.
        if (FingerAni.active)
        {
            FingerAni.SetActive(false);
        }

        PauseButton.SetActive(false);

        switch (GameSceneConfig.Instance.Mode)
        {
            case GameMode.ChallengeMode:
                {
                    FinishPanelForChallengeMode.SetActive(true);
                }
                break;
            case GameMode.LevelMode:
                {
                    // The message parameter is the number of continues already used in this level.
                    int continueTimes = msg.getParam<int>();
                    // With 1 continue allowed per level, the first fail (0 used) offers a continue
                    // and the second offers replay only.
                    if (continueTimes < GlobalConfig.ContinueTimesPerLevel)
                    {
                        // A continue is free when ads were removed or the stored NextLevel is at
                        // most AdsBeginLevel; otherwise a reward video must be watched.
                        if (GameDataManager.Instance.GetBoolValue("GameDataManager.RemoveAds") || 
                            GameDataManager.Instance.GetIntValue("GameDataManager.NextLevel") <= GlobalConfig.AdsBeginLevel)
                        {
                            ShowReplayAfterContinue(false);
                        }
                        else
                        {
                            ShowReplayAfterContinue(true);
                        }
                    }
                    else
                    {
                        ShowReplayWithoutContinue();
                    }

                    // The persisted index rises by one on every level-mode fail and wraps by the
                    // list size; with the single entry from InitFailInfos, 7 % 1 gives 0, so that
                    // entry is shown every time.
                    int failInfoIndex = GameDataManager.Instance.GetIntValue("GameDataManager.FailInfoIndex");
                    GameDataManager.Instance.SetIntValue("GameDataManager.FailInfoIndex", failInfoIndex + 1);
                    DesInLevelsModeFailPanel.text = FailInfos[failInfoIndex % FailInfos.Count];
                    FailPanelForLevelsMode.SetActive(true);
                }
                break;
            default:
                break;
        }
    }

    private void ShowReplayAfterContinue(bool needWatchVideo)
    {
        var button = ContinueButtonInLevelsModeFailPanel.GetComponent<Button>();
        // Listeners from an earlier fail are removed first, so one click never fires several
        // actions.
        button.onClick.RemoveAllListeners();

        ReplayInContinueButton.SetActive(false);
        if (needWatchVideo)
        {
            button.onClick.AddListener(ContinueGameAfterAds);
            VideoIconInContinueButton.SetActive(true);
            ContinueTextInContinueButton.SetActive(true);
            // With the video icon showing, the continue text shifts 40 units right; the free
            // variant puts it back at zero.
            ContinueTextInContinueButton.GetComponent<RectTransform>().localPosition = Vector2.right*40;
            // The standalone replay button is held back for two seconds and then appears.
            ReplayInLevelsModeFailPanel.SetActive(false);
            StartCoroutine(CoroutineHelper.CoroutineDelay(2f,() => 
            {
                ReplayInLevelsModeFailPanel.SetActive(true);
            }));
        }
        else
        {
            button.onClick.AddListener(ContinueGame);
            VideoIconInContinueButton.SetActive(false);
            ContinueTextInContinueButton.SetActive(true);
            ContinueTextInContinueButton.GetComponent<RectTransform>().localPosition = Vector2.zero;
            ReplayInLevelsModeFailPanel.SetActive(true);
        }
    }

    private void ShowReplayWithoutContinue()
    {
        var button = ContinueButtonInLevelsModeFailPanel.GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        // The continue button now replays: its continue text hides, its replay graphic shows, and
        // the separate replay button is hidden.
        button.onClick.AddListener(Replay);
        VideoIconInContinueButton.SetActive(false);
        ContinueTextInContinueButton.SetActive(false);
        ReplayInContinueButton.SetActive(true);
        ReplayInLevelsModeFailPanel.SetActive(false);
    }

    private void OnGameWin(EventMessage msg)
    {
        if (FingerAni.active)
        {
            FingerAni.SetActive(false);
        }

        // An open fail panel is closed, so only the win panel remains.
        if (FailPanelForLevelsMode.active)
        {
            FailPanelForLevelsMode.SetActive(false);
        }

        PauseButton.SetActive(false);

        WinPanelForLevelsMode.SetActive(true);
        
        // These args ask iTween to grow the title from scale (0,0,0) to its current scale over one
        // second with an elastic ease-out.
        Hashtable args = new Hashtable();
        args.Add("x", 0);
        args.Add("y", 0);
        args.Add("z", 0);
        args.Add("time", 1f);
        args.Add("EaseType", iTween.EaseType.easeOutElastic);
        iTween.ScaleFrom(TitleInLevelsModeWinPanel, args);
        
        // Both checks can schedule a dialog one second later, and both toggle
        // DialogInputObstacle1.
        CheckNewSkin();
        CheckEvaluationDialog();
    }

    private void CheckEvaluationDialog()
    {
        int curLevelNum = GameDataManager.Instance.GetIntValue("GameDataManager.NextLevel");
        // Applies only when the stored NextLevel equals 4 at the time of the win.
        if(curLevelNum == 4)
        {
            DialogInputObstacle1.SetActive(true);
            StartCoroutine(CoroutineHelper.CoroutineDelay(1f, () => 
            {
                DialogInputObstacle1.SetActive(false);
                EvaluationDialogRef.setDialogVisiable(true);
            }));
        }
    }

    private void CheckNewSkin()
    {
        // Only levels with an entry in LevelRewardSkinData offer a skin. The icon loads at once
        // from Resources at Res/BallSkin/<skin name>, and the dialog showing the skin's price
        // opens one second later.
        if (GameSkinManager.LevelRewardSkinData.ContainsKey(GameSceneConfig.Instance.LevelIndex))
        {
            DialogInputObstacle1.SetActive(true);
            string skinID = GameSkinManager.LevelRewardSkinData[GameSceneConfig.Instance.LevelIndex];
            BallSkin skin = GameSkinManager.Instance.BallSkins.Skins[skinID];
            var skinIcon = Resources.Load<Sprite>("Res/BallSkin/" + skin.Name);
            IconInNewSkinDialog.sprite = skinIcon;

            StartCoroutine(CoroutineHelper.CoroutineDelay(1f, ()=> {
                    DialogInputObstacle1.SetActive(false);
                    TryNewSkinByCoinsBtnInNewSkinDialog.SetActive(true);
                    CoinsTextInNewSkinDialog.text = skin.Price.ToString();
                    SetDialogVisiable(NewSkinDialog, true);
            }));
        }
    }

    public void TryNewBallSkin()
    {
        // Equips the level's reward skin without charging coins or setting its unlock flag, then
        // moves on; this relies on the entry that CheckNewSkin found.
        string skinID = GameSkinManager.LevelRewardSkinData[GameSceneConfig.Instance.LevelIndex];
        BallSkin skin = GameSkinManager.Instance.BallSkins.Skins[skinID];
        GameDataManager.Instance.SetStringValue("GameDataManager.CurrentBallSkin", skin.ID);
        NextLevel();
    }

    public void TryNewBallSkinByCoins()
    {
        string skinID = GameSkinManager.LevelRewardSkinData[GameSceneConfig.Instance.LevelIndex];
        BallSkin skin = GameSkinManager.Instance.BallSkins.Skins[skinID];
        int coins = GameDataManager.Instance.GetIntValue("GameDataManager.Coins");
        // With 300 coins and a price of 200, 100 are saved, the skin's UnlockBallSkin-<ID> flag is
        // set and the skin is equipped before NextLevel. With 150 coins nothing changes and the
        // not-enough-coins dialog opens.
        if(coins >= skin.Price)
        {
            coins -= skin.Price;
            GameDataManager.Instance.SetIntValue("GameDataManager.Coins", coins);
            GameDataManager.Instance.SetBoolValue("GameDataManager.UnlockBallSkin-" + skin.ID,true);
            GameDataManager.Instance.SetStringValue("GameDataManager.CurrentBallSkin", skin.ID);
            NextLevel();
        }
        else
        {
            NotEnoughCoinsDialog.setDialogVisiable(true);
        }
    }

    public void ContinueGame()
    {
        FailPanelForLevelsMode.SetActive(false);
        EventManager.instance.notify("Game.Continue", null);
        // After half a second the finger hint reappears and plays CommonClick(0.25, 0.25); the
        // next touch hides it again.
        StartCoroutine(CoroutineHelper.CoroutineDelay(0.5f, () =>
        {
            FingerAni.SetActive(true);
            FingerAni.GetComponent<FingerAni>().CommonClick(0.25f, 0.25f);
        }));
    }

    /// <summary>
    /// The continue button's listener when a video is required: a finished video leads to
    /// ContinueGame, while a cancelled one leaves the fail panel open.
    /// </summary>
    public void ContinueGameAfterAds()
    {
        if (IsRewardVideoValid())
        {
            EventManager.instance.register("Ads.OnRewardVideoFinish", OnRewardVideoFinish);
            EventManager.instance.register("Ads.OnRewardVideoCancel", OnRewardVideoCancel);
            EventManager.instance.notify("Ads.PlayRewardVideo", null);
        }
        else
        {
            ToastCanvas.Instance.Show(GetTextByTextID("reward_video_is_loading"), 2f);
        }
    }

    private void OnRewardVideoFinish(EventMessage msg)
    {
        EventManager.instance.unregister("Ads.OnRewardVideoFinish", OnRewardVideoFinish);
        EventManager.instance.unregister("Ads.OnRewardVideoCancel", OnRewardVideoCancel);
        ContinueGame();
    }

    private void OnRewardVideoCancel(EventMessage msg)
    {
        EventManager.instance.unregister("Ads.OnRewardVideoFinish", OnRewardVideoFinish);
        EventManager.instance.unregister("Ads.OnRewardVideoCancel", OnRewardVideoCancel);
    }

    private void UpdateProgress(EventMessage msg)
    {
        UpdateProgressUI(msg.getParam<float>());
    }

    private void UpdateScore(EventMessage msg)
    {
        // Only the target is stored here; UpdateScoreTexts moves the shown number toward it.
        GameScore = msg.getParam<int>();
    }

    private IEnumerator UpdateScoreTexts()
    {
        while (true)
        {
            // WaitForSeconds uses scaled time, so this loop stalls while SetPause holds timeScale
            // at 0.
            yield return new WaitForSeconds(0.05f);
            if(GameDisplayScore < GameScore)
            {
                // Closes a tenth of the gap per tick, at least 1. Going from 0 toward 250 shows
                // 25, then 47 (22 added), and so on. Once the gap is under 10 the integer division
                // gives 0, so it steps by 1. A lower GameScore never lowers the display.
                int diff = (GameScore - GameDisplayScore) / 10;
                if(diff <= 0)
                {
                    diff = 1;
                }
                GameDisplayScore += diff;
            }
            // Compared with the best score from Start; once it is passed, the new-best elements
            // are re-activated on every tick.
            if (GameDisplayScore > OriginBestScore)
            {
                foreach(GameObject gameObject in NewElesInFinishPanel)
                {
                    gameObject.SetActive(true);
                }
            }

            UpdateScoreUI(GameDisplayScore);
        }
    }

    private void AddPerfectScore(EventMessage msg)
    {
        AddPerfectScoreText.text = "+ " + msg.getParam<int>().ToString();
        // The text is set before the Show trigger, so the animation plays with the new value.
        AddPerfectScoreText.GetComponent<Animator>().SetTrigger("Show");
    }

    // 进度条高亮
    private void UpdateProgressUI(float progress)
    {
        ProgressHighlight.fillAmount = progress;
    }

    private void UpdateScoreUI(int score)
    {
        CurrentScore.text = score.ToString();
        ScoreInChallengeModeFinishPanel.text = score.ToString();
    }

    private void SetLevelTitle(int levelIndex)
    {
        // Level 3 gives "Level 3" when the 'level' text is "Level".
        SetLevelTitle(GetTextByTextID("level") + " " + levelIndex);
    }

    private void SetLevelTitle(string str)
    {
        LevelTitle.text = str;
    }

    #region 暂停对话框

    public void SetPause(bool pause)
    {
        if (pause)
        {
            // A timeScale of 0 freezes scaled time, including WaitForSeconds, and 1 restores
            // normal speed.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
        setPauseDialogVisiable(pause);
    }

    public void setPauseDialogVisiable(bool visiable)
    {
        SetDialogVisiable(PauseDialog, visiable);
    }
    #endregion

    public void SetUIBlackBgVisiable(bool visiable)
    {
        var ani = UIBlackBg.GetComponent<Animator>();
        var aniEvent = UIBlackBg.GetComponent<AniEvent>();
        if (visiable)
        {
            // The object is activated before the trigger, because the Animator on an inactive
            // GameObject does not run.
            UIBlackBg.SetActive(true);
            ani.SetTrigger("FadeIn");
        }
        else
        {
            ani.SetTrigger("FadeOut");
            // Deactivation is left to AniEvent's OnAniBegin callback so the object stays active
            // for FadeOut; assigning with = replaces any callback set earlier.
            aniEvent.OnAniBegin = () =>
            {
                UIBlackBg.SetActive(false);
            };
        }
    }

    private void SetDialogVisiable(GameObject dialog, bool visiable)
    {
        var ani = dialog.GetComponent<Animator>();
        var aniEvent = dialog.GetComponent<AniEvent>();
        if (visiable)
        {
            dialog.SetActive(true);
            ani.SetTrigger("Show");
            // Showing any dialog this way also fades in the shared black background, and hiding
            // one fades it out.
            SetUIBlackBgVisiable(true);
        }
        else
        {
            ani.SetTrigger("Hide");
            aniEvent.OnAniBegin = () =>
            {
                dialog.SetActive(false);
            };
            SetUIBlackBgVisiable(false);
        }
    }

    public void NextLevel()
    {
        int nextLevelIndex = GameDataManager.Instance.GetIntValue("GameDataManager.NextLevel");
        // All levels are done when the stored NextLevel exceeds the number of map configs. 31 with
        // 30 configs goes to the Start scene with NeedShowInfoForFinishAllLevel set, while 30
        // still loads.
        if (nextLevelIndex > LevelsManager.Instance.LevelsModeLevelConfig.MapConfigs.Count)
        {
            StartSceneConfig.Instance.NeedShowInfoForFinishAllLevel = true;
            Loading.Instance.LoadScene("Start");
        }
        else
        {
            // GameSceneConfig is filled before loading, so the reloaded Game scene starts in level
            // mode on that level.
            GameSceneConfig.Instance.Mode = GameMode.LevelMode;
            GameSceneConfig.Instance.LevelIndex = nextLevelIndex;
            GameSceneConfig.Instance.LevelMapConfig = LevelsManager.Instance.GetLevelModeMapConfig(nextLevelIndex);
            Loading.Instance.LoadScene("Game");
        }

    }

    public void OnClickAdsBtnInNotEnoughCoinsDialog()
    {
        if (IsRewardVideoValid())
        {
            EventManager.instance.register("Ads.OnRewardVideoFinish", OnRewardVideoForCoinsInNotEnoughCoinsDialogFinish);
            EventManager.instance.register("Ads.OnRewardVideoCancel", OnRewardVideoForCoinsInNotEnoughCoinsDialogCancel);
            EventManager.instance.notify("Ads.PlayRewardVideo", null);
        }
        else
        {
            ToastCanvas.Instance.Show(GetTextByTextID("reward_video_is_loading"), 2f);
        }
    }

    private void OnRewardVideoForCoinsInNotEnoughCoinsDialogFinish(EventMessage msg)
    {
        EventManager.instance.unregister("Ads.OnRewardVideoFinish", OnRewardVideoForCoinsInNotEnoughCoinsDialogFinish);
        EventManager.instance.unregister("Ads.OnRewardVideoCancel", OnRewardVideoForCoinsInNotEnoughCoinsDialogCancel);

        // A finished video closes the dialog and adds CoinsAfterWatchingNotEnoughDialogAds to the
        // stored coins.
        NotEnoughCoinsDialog.setDialogVisiable(false);

        int coinsOri = GameDataManager.Instance.GetIntValue("GameDataManager.Coins");
        coinsOri += GlobalConfig.CoinsAfterWatchingNotEnoughDialogAds;
        GameDataManager.Instance.SetIntValue("GameDataManager.Coins", coinsOri);

        RefreshCoinsText();
    }

    private void OnRewardVideoForCoinsInNotEnoughCoinsDialogCancel(EventMessage msg)
    {
        EventManager.instance.unregister("Ads.OnRewardVideoFinish", OnRewardVideoForCoinsInNotEnoughCoinsDialogFinish);
        EventManager.instance.unregister("Ads.OnRewardVideoCancel", OnRewardVideoForCoinsInNotEnoughCoinsDialogCancel);
    }

    #region 通用

    public void CommonClickSound()
    {
        EventManager.instance.notify("Sound.CommonClick", null);
    }

    protected string GetTextByTextID(string id)
    {
        // Looks up by CurrentLanguage and then by text id, so InitLanguage must have run first.
        return GameLanguagesManager.Instance.LanguageConfigs[CurrentLanguage][id];
    }

    private bool IsBannerVisiable()
    {
        return AdsManager.instance.IsBannerVisiable;
    }

    private bool IsRewardVideoValid()
    {
        // Checks only the AdsID.AdmobRewardVideoID slot; all three reward-video buttons call this
        // before requesting Ads.PlayRewardVideo.
        return AdsManager.instance.isRewardedVideoValid(AdsID.AdmobRewardVideoID);
    }

    #endregion
}
