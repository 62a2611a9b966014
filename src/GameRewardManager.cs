/*
 * Rewards perfect releases. When the ball lets go of a node at an angle below
 * GlobalConfig.PerfectAngle while inside the play area, it raises a streak counter, floats a
 * localized label over the ball, starts a ray effect and forces the ball straight up until the ray
 * stops. In challenge mode each perfect also sends a bonus to GameController. The Ball and
 * GameController references arrive through registration messages and must be set before the first
 * release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EasyMessageSystem;

public class GameRewardManager : MessageSystemBehaviour
{
    public GameObject RewardTextPrefab;
    public HashSet<GameObject> RewardTextOnBallObjs = new HashSet<GameObject> ();

    private SystemLanguage CurrentLanguage;

    /// <summary>
    /// Set by Game.SetPerfectAngleStatus. It stays false until then, so no perfect is counted
    /// before that message.
    /// </summary>
    private bool EnablePerfect;

    //完美次数
    private int PerfectCount = 0;
    //底下控制射击光线只停止最新的
    private int StopFireRayCounter = 0;

    /// <summary>
    /// Upward speed forced on every physics step. Any value of 0 or less means off, and -1 is used
    /// for that.
    /// </summary>
    private float PersistBallUpSpeed = -1;

    private Ball BallRef;
    private GameController GameControllerRef;

    void Awake ()
    {
        RegisterEvent ("Ball.OnReleaseConnectedTarget", OnBallReleaseConnectedTarget);
        RegisterEvent ("Ball.UpdatePosition", UpdateBallPosition);
        RegisterEvent ("Ball.RegisterBall", RegisterBall);
        RegisterEvent ("Game.RegisterGameController", RegisterGameController);
        RegisterEvent ("Ball.OnFindAndConnectTarget", OnFindAndConnectTarget);
        RegisterEvent ("Game.SetPerfectAngleStatus", SetPerfectAngleStatus);

    }

    void Start ()
    {
        InitLanguage ();
    }

    void SetPerfectAngleStatus (EventMessage msg)
    {
        EnablePerfect = msg.getParam<bool> ();
    }

    void InitLanguage ()
    {
        string systemLanGuage = GameDataManager.Instance.GetStringValue ("GameDataManager.Language");
        // Enum.Parse throws if the saved language is not a SystemLanguage name.
        CurrentLanguage = (SystemLanguage)System.Enum.Parse (typeof (SystemLanguage), systemLanGuage);
    }

    void OnBallReleaseConnectedTarget (EventMessage msg)
    {

        if (EnablePerfect)
        {
            float angle = msg.getParam<float> ();
            DealPerfectAngle (angle);
        }
    }


    void DealPerfectAngle (float angle)
    {
        // A release outside the edges, or at an angle not below the limit, resets the streak to
        // zero.
        if (!GameControllerRef.IsPositionOut (BallRef.transform.position) && angle < GlobalConfig.PerfectAngle)
        {
            PerfectCount++;
            ShowRewardTextOnBallForPerfect ();
            MakeBallDiffrent ();
            if (GameSceneConfig.Instance.Mode == GameMode.ChallengeMode)
            {
                AddScoreBecauseOfPerfect ();
            }
        } else
        {
            PerfectCount = 0;
        }
    }

    void ShowRewardTextOnBallForPerfect ()
    {
        string rewardStr = GetTextByTextID ("perfect");
        // From the second perfect in a row the count is appended; a streak of 3 gives the text
        // followed by " x3 !!!".
        if (PerfectCount > 1)
        {
            rewardStr = rewardStr + " x" + PerfectCount;
        }
        rewardStr += " !!!";
        GenerateRewardTextOnBall (rewardStr);
    }

    void MakeBallDiffrent ()
    {
        BallRef.transform.rotation = Quaternion.identity;
        BallRef.BallRigidbody.angularVelocity = 0;
        // Rotation and spin are cleared, and the forced upward speed is 1.5 times the current
        // speed, so 8 becomes 12.
        PersistBallUpSpeed = BallRef.BallRigidbody.velocity.magnitude * 1.5f;
        float fireRayDuriation = 0.5f;
        // The ray lasts 0.5 s plus 0.1 s per streak step, capped at three steps: 0.6 s for streak
        // 1 and 0.8 s from streak 3 on.
        fireRayDuriation += 0.1f * (PerfectCount > 3 ? 3 : PerfectCount);
        EventManager.instance.notify ("BallEffect.StartFireRay", new EventMessage (fireRayDuriation));

        // Each call takes a ticket from StopFireRayCounter, and its stop delay is 1.0 s plus 0.3 s
        // per extra streak step. Only the newest ticket stops the ray, so an earlier timer cannot
        // cut off a later perfect.
        StartCoroutine (StopFireRayDelay (1.0f + (PerfectCount - 1) * 0.3f, StopFireRayCounter++));
    }

    /***
     * counter变量判断只停止最后一个射击光线
     * ***/
    IEnumerator StopFireRayDelay (float delayTime, int counter)
    {
        yield return new WaitForSeconds (delayTime);
        if (counter == StopFireRayCounter - 1)
        {
            StopFireRay ();
        }
    }

    void AddScoreBecauseOfPerfect ()
    {
        // The bonus doubles with the streak: 20, 40 and 80 for streaks 1, 2 and 3.
        int score = (int)Mathf.Pow (2, PerfectCount) * 10;
        EventManager.instance.notify ("Game.AddPerfectScore", new EventMessage (score));
    }

    void StopFireRay ()
    {
        EventManager.instance.notify ("BallEffect.StopFireRay");
        // Setting -1 ends the upward override in FixedUpdate; finding a new target also calls
        // this.
        PersistBallUpSpeed = -1;
    }

    void FixedUpdate ()
    {
        if (PersistBallUpSpeed > 0)
        {
            BallRef.BallRigidbody.velocity = Vector2.up * PersistBallUpSpeed;
        }
    }

    void RegisterBall (EventMessage msg)
    {
        BallRef = msg.getParam<Ball> ();
    }

    void RegisterGameController (EventMessage msg)
    {
        GameControllerRef = msg.getParam<GameController> ();
    }

    void OnFindAndConnectTarget (EventMessage msg)
    {
        StopFireRay ();
    }

    void UpdateBallPosition (EventMessage msg)
    {
        Ball ball = msg.getParam<Ball> ();
        Vector2 pos = ball.transform.position;
        // Labels follow the ball 0.6 units above it on every position message.
        pos.y += 0.6f;
        UpdateRewardTextOnBallObjsPosition (pos);
    }

    void UpdateRewardTextOnBallObjsPosition (Vector2 position)
    {
        foreach (GameObject obj in RewardTextOnBallObjs)
        {
            obj.transform.position = position;
        }
    }

    GameObject GenerateRewardTextOnBall (string text)
    {
        GameObject rewardTextObj = Instantiate (RewardTextPrefab);
        TextMesh textMesh = rewardTextObj.transform.FindChild ("Text").GetComponent<TextMesh> ();
        textMesh.text = text;

        AniEvent aniEvent = rewardTextObj.GetComponent<AniEvent> ();
        // When the label's animation ends, it leaves the set before being destroyed, so the
        // position loop stops moving it.
        aniEvent.OnAniEnd = () =>
        {
            RewardTextOnBallObjs.Remove (rewardTextObj);
            Destroy (rewardTextObj);

        };
        RewardTextOnBallObjs.Add (rewardTextObj);
        return rewardTextObj;
    }

    protected string GetTextByTextID (string id)
    {
        return GameLanguagesManager.Instance.LanguageConfigs [CurrentLanguage] [id];
    }
}
