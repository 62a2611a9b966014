/*
 * Counts elapsed time against GameSceneConfig.LevelTime and shows the time left as mm:ss. When the
 * limit is reached it stops, opens the timeout panel and puts GameController into StandBy, which
 * stops touch input. The continue button spends coins, adds GlobalConfig.RewardTimeAfterAds to the
 * limit and restarts the timer, reviving the ball first when it is not connected. TimerSwtich
 * gates counting, and win and fail turn it off.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyMessageSystem;
using System;
public class GameTimeLimitController : MessageSystemBehaviour
{
    public GameObject[] UIs;
    public Text TimerLable;
    public GameObject TimeoutPanel;
    public Text CoinsTextInAdsForContinueGame;

    private float Timer;
    private float LevelTime;

    private bool TimerSwtich;

    private GameController GameControllerRef;
    private Ball BallRef;
    void Awake ()
    {
        DestroyImmediate (gameObject);
    }

    void Start ()
    {
        InitTimer ();
        InitUI ();
        TimerSwtich = true;
    }

    void InitUI ()
    {
        foreach (GameObject UI in UIs)
        {
            UI.SetActive (true);
        }
        CoinsTextInAdsForContinueGame.text = GlobalConfig.CoinsForTimeoutContinue.ToString ();
        UpdateTimerLable ();
    }


    void InitTimer ()
    {
        Timer = 0;
        LevelTime = GameSceneConfig.Instance.LevelTime;

    }

    void RegisterGameController (EventMessage msg)
    {
        GameControllerRef = msg.getParam<GameController> ();
    }

    void RegisterBall (EventMessage msg)
    {
        BallRef = msg.getParam<Ball> ();
    }

    void OnStickmanThrowAniFinish (EventMessage msg)
    {
        TimerSwtich = true;
    }

    void OnGameWin (EventMessage msg)
    {
        TimerSwtich = false;
        if (TimeoutPanel.active)
        {
            TimeoutPanel.SetActive (false);
        }
    }

    void OnGameFail (EventMessage msg)
    {
        TimerSwtich = false;
    }

    void OnGameContinue (EventMessage msg)
    {
        StartCoroutine (CoroutineHelper.CoroutineDelay (1.0f, () =>
        {
            TimerSwtich = true;
        }));
    }

    void Update ()
    {
        if (TimerSwtich)
        {
            Timer += Time.deltaTime;

            UpdateTimerLable ();

            // Once the limit is reached the timer switches itself off; only a continue restarts
            // it.
            if (Timer >= LevelTime)
            {
                Timer = LevelTime;
                OnTimeOut ();
                TimerSwtich = false;
            }
        }
    }


    void OnTimeOut ()
    {
        TimeoutPanel.SetActive (true);
        GameControllerRef.CurrentGameStatus = GameStatus.StandBy;
        EventManager.instance.notify ("Game.SetPauseButonVisiable", new EventMessage (false));
    }

    void UpdateTimerLable ()
    {
        // Remaining whole seconds: the limit is truncated, the elapsed time is subtracted, and the
        // result is truncated again. A limit of 30.7 with 5.2 elapsed gives 24.8, shown as 00:24.
        TimerLable.text = GetTimeStr ((int)LevelTime - Timer);
    }

    public void OnContinueBtnClick ()
    {
        int coins = GameDataManager.Instance.GetIntValue ("GameDataManager.Coins");
        // Without enough coins the panel stays open and a dialog is requested instead.
        if (coins >= GlobalConfig.CoinsForTimeoutContinue)
        {
            ContinueGameByCoins ();
            TimeoutPanel.SetActive (false);
            EventManager.instance.notify ("Game.SetPauseButonVisiable", new EventMessage (true));
            EventManager.instance.notify ("Analytics.CommonEvent", new EventMessage ("AddTimeInLevel:" + GameSceneConfig.Instance.LevelIndex.ToString ()));
        } else
        {
            EventManager.instance.notify ("Game.ShowNotEnoughCoinsDialog");
        }

    }

    void ContinueGameByCoins ()
    {

        int coins = GameDataManager.Instance.GetIntValue ("GameDataManager.Coins");
        coins -= GlobalConfig.CoinsForTimeoutContinue;
        GameDataManager.Instance.SetIntValue ("GameDataManager.Coins", coins);
        EventManager.instance.notify ("Game.RefreshGameSceneCoinsText");

        AddTime ();
        // A loose ball is revived first, and play and the timer resume one second later; a
        // connected ball resumes at once.
        if (!BallRef.Connected)
        {
            EventManager.instance.notify ("Ball.Revive");
            StartCoroutine (CoroutineHelper.CoroutineDelay (1.0f, () =>
            {
                TimerSwtich = true;
                GameControllerRef.CurrentGameStatus = GameStatus.Playing;

            }));
        } else
        {
            TimerSwtich = true;
            GameControllerRef.CurrentGameStatus = GameStatus.Playing;
        }
    }

    void AddTime ()
    {
        LevelTime += GlobalConfig.RewardTimeAfterAds;
        UpdateTimerLable ();
    }

    static string GetTimeStr (float time)
    {
        // Only minutes and seconds are formatted, so whole hours are dropped from the text.
        TimeSpan timeSpan = TimeSpan.FromSeconds ((int)time);
        return string.Format ("{0:D2}:{1:D2}",
                                     timeSpan.Minutes,
                                     timeSpan.Seconds);
    }
}
