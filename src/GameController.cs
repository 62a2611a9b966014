/*
 * Runs one play session of the scene. It sizes the camera and the kill edges to the screen, asks
 * the map to build for the current mode, then reacts to ball, map and stick-man events sent
 * through the EventManager. CurrentGameStatus gates the session: touch input is polled and fail
 * checks run only while it is Playing, and OnFail and OnBallArriveDes set it to Fail and Win. Each
 * ball position message drives scoring (height in challenge mode, a progress fraction in level
 * mode), the out-of-bounds fail timer and the highlight on the node the ball would connect to.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyMessageSystem;

public class GameController : MessageSystemBehaviour
{
    /// <summary>
    /// Edge objects whose world positions bound the play area used by IsPositionOut; InitEdges
    /// moves them to the screen sides and bottom.
    /// </summary>
    public GameObject LeftEdge;
    public GameObject RightEdge;
    public GameObject BottomEdge;
    /// <summary>
    /// Starts as StandBy. Start sets it to Playing, OnFail to Fail and OnBallArriveDes to Win, and
    /// other components also write it because it is public.
    /// </summary>
    public GameStatus CurrentGameStatus = GameStatus.StandBy;

    private InputHelper PlayerInput;

    public GameObject Destination;
    public GameObject ConfettiLeft;
    public GameObject ConfettiRight;

    /// <summary>
    /// Number of continues taken in this session, sent along with Game.Fail.
    /// </summary>
    public int ContinueCount;

    /// <summary>
    /// Grows in Update while CountLevelUsedTime is true and is only logged when the ball reaches
    /// the destination.
    /// </summary>
    private float LevelUsedTime = 0;
    private bool CountLevelUsedTime;

    /// <summary>
    /// Out-of-bounds time built up by CheckFail; once it passes 2 the game fails.
    /// </summary>
    private float BallOutTime = 0;

    /// <summary>
    /// Node currently lit as the next connect target. It stays referenced after being unlit until
    /// another candidate replaces it.
    /// </summary>
    private Node HighLightNode = null;

    /// <summary>
    /// Highest fraction of the map length reached in level mode, between 0 and 1; it never goes
    /// down.
    /// </summary>
    private float Progress = 0;

    //得分
    private int BallPositionScore = 0;
    private int PerfectAngleScore = 0;
    /// <summary>
    /// Total shown to the player: best height reached plus the bonus from perfect angles.
    /// </summary>
    private int Score
    {
        get
        {
            return BallPositionScore + PerfectAngleScore;
        }
    }

    //缓存地图
    private Map CurrentMap;

    void Awake ()
    {
        // Time.timeScale is global and survives scene loads, so normal speed is restored before
        // anything else runs.
        Time.timeScale = 1;
        InitInput ();

        // Handlers are registered in Awake, before any Start in the scene runs, so messages sent
        // during startup are not missed.
        RegisterEvent ("Ball.UpdatePosition", CheckBallPosition);
        RegisterEvent ("Map.MapInitFinish", OnMapInitFinish);
        RegisterEvent ("Map.ArriveDes", OnBallArriveDes);
        RegisterEvent ("Game.Continue", ContinueGame);
        RegisterEvent ("Game.Replay", OnGameReplay);
        RegisterEvent ("Ball.OnConnectNode", OnBallConnectNode);
        RegisterEvent ("Game.AddPerfectScore", AddPerfectScore);
        RegisterEvent ("StickMan.OnThrowAniFinish", OnStickmanThrowAniFinish);

    }

    void InitLevelTime ()
    {
        if (GameSceneConfig.Instance.LevelIndex <= 5)
        {
            GameSceneConfig.Instance.LevelTime = GlobalConfig.TimeForBeginner;
        } else
        {
            MapConfig config = GameSceneConfig.Instance.LevelMapConfig;
            float ballUpSpeed = 22.75f;
            float mapHeight = config.NodeCount * (config.NodeSpace.x + config.NodeSpace.y) / 2;
            GameSceneConfig.Instance.LevelTime = 11 * (mapHeight / ballUpSpeed);
            GameSceneConfig.Instance.LevelTime += 4;
            Log.i (ballUpSpeed + " " + mapHeight);
        }
    }


    void InitInput ()
    {
        // Only touch down has an effect. The helper is polled from Update, and only while the game
        // is Playing.
        PlayerInput = new InputHelper ();
        PlayerInput.onTouchDown = OnPlayerTouchDown;
        PlayerInput.onTouchUp = OnPlayerTouchUp;
    }

    /// <summary>
    /// Order matters: InitCamera changes orthographicSize, InitEdges then reads it to place the
    /// edges, and the map is requested only after both.
    /// </summary>
    void Start ()
    {
        InitCamera ();
        InitEdges ();
        InitMap ();
        InitBallSkin ();
        EventManager.instance.notify ("Ads.LevelBegin");
        EventManager.instance.notify ("Ads.RefreshBannerStatus");
        EventManager.instance.notify ("Game.RegisterGameController", new EventMessage (this));

        // Perfect-angle bonuses are on for every challenge run, and in level mode from level 3 on.
        if (GameSceneConfig.Instance.Mode == GameMode.LevelMode)
        {
            EventManager.instance.notify ("Analytics.LevelStart", new EventMessage (GameSceneConfig.Instance.LevelIndex.ToString ()));
            if (GameSceneConfig.Instance.LevelIndex >= 3)
            {
                EventManager.instance.notify ("Game.SetPerfectAngleStatus", new EventMessage (true));
            }

        } else
        {
            EventManager.instance.notify ("Game.SetPerfectAngleStatus", new EventMessage (true));
        }

        // Playing is set before asking the ball to connect, so input and fail checks are live from
        // the start.
        CurrentGameStatus = GameStatus.Playing;
        EventManager.instance.notify ("Ball.FindAndConnectTarget");

        CountLevelUsedTime = true;


    }

    void InitBallSkin ()
    {
        string skinName = GameDataManager.Instance.GetStringValue ("GameDataManager.CurrentBallSkin");
        // An empty or missing saved skin name leaves the ball's skin unchanged.
        if (!string.IsNullOrEmpty (skinName))
        {
            EventManager.instance.notify ("Ball.InitSkin", new EventMessage (GameSkinManager.Instance.BallSkins.Skins [skinName]));
        }
    }

    void InitCamera ()
    {
        // Scales the view by the screen's height-to-width ratio: new size = old size × ratio ÷
        // 2.1653333. A screen with exactly that ratio keeps its size. A taller one, such as ratio
        // 2.3 with size 10, gets about 10.62, and the visible half-width (size ÷ ratio) is the
        // same on every screen.
        float originSize = Camera.main.orthographicSize;
        float curRatio = Screen.height * 1f / Screen.width;

        float deltaRatio = 2.1653333f;
        Camera.main.orthographicSize = originSize / (deltaRatio / curRatio);

    }

    void InitMap ()
    {
        // Any other mode value builds no map.
        switch (GameSceneConfig.Instance.Mode)
        {
            case GameMode.LevelMode:
                InitLevelModeMap ();
                break;
            case GameMode.ChallengeMode:
                InitChallengeModeMap ();
                break;
        }

    }

    void InitLevelModeMap ()
    {
        EventManager.instance.notify ("Game.InitTutorials", new EventMessage (GameSceneConfig.Instance.LevelIndex));
        EventManager.instance.notify ("Map.InitLevelModeMap", new EventMessage (GameSceneConfig.Instance.LevelMapConfig));
    }

    void InitChallengeModeMap ()
    {
        EventManager.instance.notify ("Map.GenerateSecondNode");
        EventManager.instance.notify ("Map.InitChallengeModeMap", new EventMessage (LevelsManager.Instance.ChallengeModeLevelConfig.MapConfigs));
    }


    void InitEdges ()
    {
        float camWidth;

        // Half the visible world width: orthographicSize is half the view height, scaled by width
        // over height. The extra 0.25 puts the side edges just outside the view; for example, size
        // 10 on a 1080×2340 screen gives 4.615 + 0.25 ≈ 4.87.
        camWidth = Camera.main.orthographicSize / Screen.height * Screen.width;
        camWidth += 0.25f;

        RightEdge.transform.position = Vector2.right * camWidth;
        LeftEdge.transform.position = Vector2.left * camWidth;
        // This uses localPosition, so the bottom edge sits half a view height below its parent's
        // origin rather than at a world y.
        BottomEdge.transform.localPosition = new Vector2 (0, -Camera.main.orthographicSize);
    }

    void InitConfetti ()
    {
        // Unlike the edges, confetti sits exactly at the view sides with no margin and at the
        // destination's height. This must run after OnMapInitFinish has moved Destination.
        float camWidth = Camera.main.orthographicSize / Screen.height * Screen.width;
        Vector3 pos = Destination.transform.position;
        pos.x = -camWidth;
        ConfettiLeft.transform.position = pos;
        pos.x = camWidth;
        ConfettiRight.transform.position = pos;
    }

    void PlayConfetti ()
    {
        ConfettiLeft.SetActive (true);
        ConfettiRight.SetActive (true);
    }

    private void OnPlayerTouchUp (Vector3 position)
    {

    }

    /// <summary>
    /// Every touch down while Playing becomes one Ball.OnAction message.
    /// </summary>
    private void OnPlayerTouchDown (Vector3 position)
    {
        EventManager.instance.notify ("Ball.OnAction");
    }

    void Update ()
    {
        if (CountLevelUsedTime)
        {
            LevelUsedTime += Time.deltaTime;
        }

        // Touches are read only while Playing, so StandBy, Fail and Win all freeze player control.
        if (CurrentGameStatus == GameStatus.Playing)
        {
            PlayerInput.touchInput ();
        }

    }

    void CheckBallPosition (EventMessage msg)
    {

        switch (GameSceneConfig.Instance.Mode)
        {
            case GameMode.ChallengeMode:
                // The height score is the integer part of the highest y reached, and falling back
                // never lowers it. For example, reaching 12.8 and then dropping keeps 12.
                int currentY = (int)msg.getParam<Ball> ().transform.position.y;
                BallPositionScore = BallPositionScore < currentY ? currentY : BallPositionScore;
                EventManager.instance.notify ("Game.UpdateScore", new EventMessage (Score));
                // The best score is saved as soon as the running total beats it, not only when the
                // game ends.
                CheckBestScore (Score);
                break;
            case GameMode.LevelMode:
                if (CurrentMap != null)
                {
                    // Progress is y over map length, kept as a running maximum and capped at 1.
                    // With MapLength 200, y 50 gives 0.25, and a later y of 40 still reports 0.25.
                    // Nothing is reported until OnMapInitFinish has stored CurrentMap.
                    float progress = msg.getParam<Ball> ().transform.position.y / CurrentMap.MapLength;
                    Progress = progress > Progress ? progress : Progress;
                    Progress = Progress > 1 ? 1 : Progress;
                    EventManager.instance.notify ("Game.UpdateProgress", new EventMessage (Progress));
                }
                break;

        }


        // The fail check and the highlight update run in both modes, after the mode-specific
        // scoring.
        Ball ball = msg.getParam<Ball> ();
        CheckFail (ball);
        FindAndHighLightNode (ball);
    }

    void CheckBestScore (int score)
    {
        int bestScore = GameDataManager.Instance.GetIntValue ("GameDataManager.BestScore");
        if (bestScore < score)
        {
            GameDataManager.Instance.SetIntValue ("GameDataManager.BestScore", score);
        }
    }

    void CheckFail (Ball ball)
    {
        // Outside Playing the out timer keeps whatever value it has.
        if (CurrentGameStatus != GameStatus.Playing)
        {
            return;
        }
        Vector3 pos = ball.transform.position;

        // Time outside the edges is summed as Time.deltaTime per position message. Being connected
        // to a node counts as safe and resets the timer, unless that node is unstable and already
        // falling; then the ball counts as loose.
        if (IsPositionOut (pos))
        {
            if (ball.Connected)
            {
                Node node = ball.DistanceJoint.connectedBody.GetComponent<Node> ();
                if (node.Type == NodeType.Unstable && node.isFalling)
                {
                    BallOutTime += Time.deltaTime;
                } else
                {
                    BallOutTime = 0;
                }
            } else
            {
                BallOutTime += Time.deltaTime;
            }

        } else
        {
            BallOutTime = 0;
        }

        // OnFail switches the status away from Playing, so it cannot fire again until play
        // resumes.
        if (BallOutTime > 2 && CurrentGameStatus == GameStatus.Playing)
        {
            OnFail ();
        }


    }

    void FindAndHighLightNode (Ball ball)
    {
        // While the ball is connected, the lit node is switched off but still remembered. While it
        // is loose, a candidate from FindConnectTarget replaces it; if there is no candidate, the
        // old highlight stays as it is.
        if (ball.Connected)
        {
            if (HighLightNode != null)
            {
                HighLightNode.SetHighLight (false);
            }

        } else
        {
            Node tobeConnectNode = ball.FindConnectTarget ();
            if (tobeConnectNode != null)
            {
                if (HighLightNode != null)
                {
                    HighLightNode.SetHighLight (false);
                }
                HighLightNode = tobeConnectNode;
                HighLightNode.SetHighLight (true);
            }
        }

    }

    /// <summary>
    /// There is no top limit: only left, right and bottom count as out. A point lying exactly on an
    /// edge counts as inside.
    /// </summary>
    public bool IsPositionOut (Vector3 position)
    {

        if (position.x < LeftEdge.transform.position.x)
        {
            return true;
        }
        if (position.x > RightEdge.transform.position.x)
        {
            return true;
        }
        if (position.y < BottomEdge.transform.position.y)
        {
            return true;
        }
        return false;
    }

    void ContinueGame (EventMessage msg)
    {

        EventManager.instance.notify ("Analytics.CommonEvent", new EventMessage ("ContinueGame:" + GameSceneConfig.Instance.LevelIndex.ToString ()));
        // The new count goes out with the next Game.Fail message.
        ContinueCount++;
        StartCoroutine (CoroutineHelper.CoroutineDelay (0.5f, () =>
        {//等待dead ball播放浮现动画
            CurrentGameStatus = GameStatus.Playing;
        }));
    }

    void OnBallConnectNode (EventMessage msg)
    {

        bool enableVibrator = GameDataManager.Instance.GetBoolValue ("GameDataManager.IsVibratorOn");
        // Vibration on node connect happens only when the saved setting is on.
        if (enableVibrator)
        {
            GG0Util.Vibrator (100);
        }
    }

    void AddPerfectScore (EventMessage msg)
    {
        // Perfect bonuses come from GameRewardManager, and the new total is pushed to the score
        // display at once.
        PerfectAngleScore += msg.getParam<int> ();
        EventManager.instance.notify ("Game.UpdateScore", new EventMessage (Score));
    }

    void OnStickmanThrowAniFinish (EventMessage msg)
    {
        // Mirrors the end of Start: once the stick man has thrown the ball, play, auto-connect and
        // level timing resume.
        CurrentGameStatus = GameStatus.Playing;
        EventManager.instance.notify ("Ball.FindAndConnectTarget");
        CountLevelUsedTime = true;
    }

    void OnGameReplay (EventMessage msg)
    {
        // Replay triggers the ad check only after a failure. Level mode also logs the failed
        // level, while challenge mode uses the OnFinish condition with a longer delay.
        if (CurrentGameStatus == GameStatus.Fail)
        {
            switch (GameSceneConfig.Instance.Mode)
            {
                case GameMode.LevelMode:
                    EventManager.instance.notify ("Analytics.LevelFail", new EventMessage (GameSceneConfig.Instance.LevelIndex.ToString ()));
                    Dictionary<string, object> onFailProp = new Dictionary<string, object> ();
                    onFailProp.Add ("condition", "OnFail");
                    onFailProp.Add ("delay", 1.0f);
                    EventManager.instance.notify ("Ads.CheckOutAds", new EventMessage (onFailProp));
                    break;
                case GameMode.ChallengeMode:
                    Dictionary<string, object> onReplayProp = new Dictionary<string, object> ();
                    onReplayProp.Add ("condition", "OnFinish");
                    onReplayProp.Add ("delay", 1.2f);
                    EventManager.instance.notify ("Ads.CheckOutAds", new EventMessage (onReplayProp));
                    break;
            }
        }

    }

    void OnFail ()
    {
        // The status changes first, so CheckFail and touch input are already stopped when
        // listeners react to Game.Fail.
        CurrentGameStatus = GameStatus.Fail;
        EventManager.instance.notify ("Game.Fail", new EventMessage (ContinueCount));

        if (GameSceneConfig.Instance.Mode == GameMode.ChallengeMode)
        {
            EventManager.instance.notify ("Analytics.CommonEvent", new EventMessage ("ChallengeModeScore-" + Score));
        }
    }

    void OnMapInitFinish (EventMessage msg)
    {
        CurrentMap = msg.getParam<Map> ();
        // Destination goes 3 units above the map length, keeping its x and z, and the confetti is
        // then placed from it.
        Vector3 pos = Destination.transform.position;
        pos.y = CurrentMap.MapLength + 3;
        Destination.transform.position = pos;
        Destination.SetActive (true);
        InitConfetti ();
    }

    void OnBallArriveDes (EventMessage msg)
    {
        // Guards against repeated arrival messages, so the level counter advances only once per
        // win.
        if (CurrentGameStatus == GameStatus.Win)
        {
            return;
        }

        CurrentGameStatus = GameStatus.Win;

        Log.i ("LevelUsedTime:" + LevelUsedTime);


        // NextLevel is read, incremented and saved, so it goes up by one per win whichever level
        // was played.
        int levelIndex = GameDataManager.Instance.GetIntValue ("GameDataManager.NextLevel");
        levelIndex++;
        GameDataManager.Instance.SetIntValue ("GameDataManager.NextLevel", levelIndex);

        // Extra in-game ads are switched on only if the global flag allows them, ads were not
        // removed, the new NextLevel is beyond AdsBeginLevel and they are not already on.
        if (GlobalConfig.EnableMoreAds
            && !GameDataManager.Instance.GetBoolValue ("GameDataManager.RemoveAds")
            && GameDataManager.Instance.GetIntValue ("GameDataManager.NextLevel") > GlobalConfig.AdsBeginLevel
            && !AdsControllerInGame.Instance.Enable)
        {
            AdsControllerInGame.Instance.Enable = true;
        }

        Dictionary<string, object> onWinProp = new Dictionary<string, object> ();
        onWinProp.Add ("condition", "OnWin");
        onWinProp.Add ("delay", 1.2f);
        EventManager.instance.notify ("Ads.CheckOutAds", new EventMessage (onWinProp));
        PlayConfetti ();
        EventManager.instance.notify ("Game.Win");
        EventManager.instance.notify ("Analytics.LevelComplete", new EventMessage (GameSceneConfig.Instance.LevelIndex.ToString ()));
    }

    public static long GetTimestamp ()
    {
        // Milliseconds since the Unix epoch. DateTime.Subtract works on ticks, so subtracting the
        // unspecified-kind epoch from UtcNow gives UTC Unix time.
        return (long)System.DateTime.UtcNow.Subtract (new System.DateTime (1970, 1, 1)).TotalMilliseconds;
    }

}
