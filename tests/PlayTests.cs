/*
 * Plays levels through taps, and through a ball and map objects placed by hand, then checks the
 * results. These cover hooks and vibration, perfect-release bonuses, each map object's effect on
 * the ball's speed, unstable and snipe nodes, wrapping at the side edges, and interstitial timing.
 * PlayUntil acts as a player reading the screen on every frame. FreeBallAt and Place set up one
 * situation at a time at a height of 100 or more. Handlers registered on EventManager count hooks
 * and bonuses as the game raises them.
 */
using System.Collections.Generic;
using System.Linq;
using EasyMessageSystem;
using UnityEngine;
using Xunit;
using static GameFixture;

[Collection("Game")]
public class PlayTests
{
    readonly GameFixture game;

    public PlayTests(GameFixture game)
    {
        this.game = game;
    }

    static Node Highlighted()
    {
        // Finds the first node with an active highlight, which PlayUntil treats as the node a tap
        // would hook; gives null when none is lit.
        return Engine.Objects().Select(o => o.GetComponent<Node>()).FirstOrDefault(n => n != null && n.HighLight != null && n.HighLight.activeInHierarchy);
    }

    static void Tap()
    {
        // The same tap command the program's console takes, run between frames.
        Program.Run("tap");
    }

    /// <summary>
    /// Plays as a person would from what the screen shows: a hanging ball on the screen is let
    /// go when it moves fast and nearly straight up, a free ball hooks the highlighted node once
    /// it is near and no longer rising.
    /// </summary>
    static int PlayUntil(System.Func<bool> done, float seconds, float upAngle, float speed)
    {
        int taps = 0;
        Vector3 last = TheBall.transform.position;
        // Stops after seconds times 60 frames, so 120 seconds is 7200 frames, or as soon as done
        // returns true.
        for (int frame = 0; frame < seconds * 60 && !done(); frame++)
        {
            Ball ball = TheBall;
            Vector3 pos = ball.transform.position;
            // rising is the change in height since the previous pass, and the length of pos minus
            // before, times 60, is the speed in units per second.
            float rising = pos.y - last.y;
            Vector3 before = last;
            last = pos;
            if (ball.Connected)
            {
                // A hooked ball is released when it is within 2.4 of the centre, faster than
                // speed, and within upAngle degrees of straight up; with 30 and 5, a ball moving 6
                // per second at 20 degrees from vertical is let go.
                if (Mathf.Abs(pos.x) < 2.4f && (pos - before).magnitude * 60 > speed && Vector2.Angle(pos - before, Vector2.up) < upAngle)
                {
                    Tap();
                    taps++;
                    // continue skips Engine.Frame, so a tap spends a pass of the loop, and counts
                    // toward the frame limit, without advancing the game.
                    continue;
                }
            }
            else if (ball.Line.Status == BallLine.LineStatus.StanBy)
            {
                Node node = Highlighted();
                // A free ball hooks a lit node within 2.2 once it rises less than 0.02 per frame,
                // that is, near or past the top of its flight.
                if (node != null && rising < 0.02f && Vector2.Distance(node.transform.position, pos) < 2.2f)
                {
                    Tap();
                    taps++;
                    continue;
                }
            }
            Engine.Frame();
        }
        return taps;
    }

    [Fact]
    public void LevelOneIsWonWithTapsAloneAndThePhoneVibratesOnEachHook()
    {
        PlayerPrefs.SetInt("GameDataManager.IsVibratorOn", 1);
        // Fixes the random seed so the run takes the same course each time.
        UnityEngine.Random.InitState(2);
        OpenLevel(1);
        int hooks = 0;
        // Each hook raises Ball.OnConnectNode; with vibration on, the vibrator log must grow by
        // exactly one line per hook.
        EventManager.instance.register("Ball.OnConnectNode", msg => hooks++);
        int vibrations = game.LogCount("vibrator(100)");
        GameController gc = Find<GameController>();
        // Plays for up to 120 seconds, releasing within 30 degrees of vertical at more than 5 per
        // second.
        int taps = PlayUntil(() => gc.CurrentGameStatus != GameStatus.Playing, 120, 30, 5);
        Assert.Equal(GameStatus.Win, gc.CurrentGameStatus);
        Assert.True(taps > 1);
        Assert.True(hooks > 1);
        Assert.Equal(vibrations + hooks, game.LogCount("vibrator(100)"));
        Assert.True(Shown("WinPanelForLevelsMode"));
    }

    [Fact]
    public void PerfectReleasesInChallengeModeBoostTheBallAndAddTwentyThenForty()
    {
        PlayerPrefs.SetInt("GameDataManager.NextLevel", 26);
        OpenStart();
        Click("StartChallengeMode");
        Play(0.2f);
        List<int> bonuses = new List<int>();
        // Each Game.AddPerfectScore carries the bonus as its int parameter.
        System.Action<EventMessage> onBonus = msg => bonuses.Add(msg.getParam<int>());
        EventManager.instance.register("Game.AddPerfectScore", onBonus);
        GameRewardManager rewards = Find<GameRewardManager>();
        bool boosted = false;
        EventManager.instance.register("Ball.OnReleaseConnectedTarget", msg =>
        {
            // boosted is overwritten on each such release, so the last one decides it.
            if (msg.getParam<float>() < 10)
            {
                boosted = rewards.RewardTextOnBallObjs.Count == 1 && Object("Ray").GetComponent<Animator>().state == "StartFire";
            }
        });
        // An angle of 6 with speed 0 releases only when the ball moves almost straight up, at any
        // speed, and play stops at two bonuses.
        PlayUntil(() => bonuses.Count == 2, 60, 6, 0);
        // Unregistered so that later notifications in the shared game no longer add to this list.
        EventManager.instance.unregister("Game.AddPerfectScore", onBonus);
        Assert.Equal(new[] { 20, 40 }, bonuses);
        Assert.True(boosted);
    }

    static Ball FreeBallAt(Vector2 position, Vector2 velocity)
    {
        // Unhooks first, then sets the position and velocity; one frame lets physics act on the
        // new state.
        EventManager.instance.notify("Ball.ReleaseConnectedTarget");
        TheBall.transform.position = position;
        TheBall.BallRigidbody.velocity = velocity;
        Engine.Frame();
        return TheBall;
    }

    static GameObject Place(string name, Vector2 position, params ThirdObjType[] types)
    {
        // The map handler reads Name, Types as a list and Position as a Vector3 from this
        // dictionary.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Name", name);
        param.Add("Types", types.ToList());
        param.Add("Position", (Vector3)position);
        EventManager.instance.notify("Map.GenerateThirdObjAtPosition", new EventMessage(param));
        // Looked up by name, so each placed name must be unique in the scene.
        return Object(name);
    }

    [Fact]
    public void EachMapObjectDoesItsOneThingToABallThatEntersIt()
    {
        OpenLevel(1);
        // Parks the ball at height 100, above level 1's map.
        Ball ball = FreeBallAt(new Vector2(0, 100), Vector2.zero);

        Place("AccelerateLine", new Vector2(0, 101), ThirdObjType.AccelerateLine);
        // Entering at (1, 4), the ball slows to 2.5 to 3.2 within 0.05 seconds, then after 0.5
        // more it moves straight up at 16 to 18.
        FreeBallAt(new Vector2(0, 100.6f), new Vector2(1, 4));
        Play(0.05f);
        Assert.InRange(ball.BallRigidbody.velocity.magnitude, 2.5f, 3.2f);
        Play(0.5f);
        Assert.InRange(ball.BallRigidbody.velocity.y, 16f, 18f);
        Assert.InRange(ball.BallRigidbody.velocity.x, -0.01f, 0.01f);

        Place("DecelerateLine", new Vector2(0, 121), ThirdObjType.DecelerateLine);
        FreeBallAt(new Vector2(0, 120.5f), new Vector2(0, 10));
        Play(0.05f);
        Assert.InRange(ball.BallRigidbody.velocity.y, 4.5f, 5.2f);

        GameObject accBall = Place("AccelerateBall", new Vector2(0, 141), ThirdObjType.AccelerateBall);
        FreeBallAt(new Vector2(0, 140.6f), new Vector2(0, 2));
        Play(0.05f);
        // The collider is off after the first touch, and by 0.6 seconds the object has scaled to
        // zero.
        Assert.False(accBall.GetComponent<Collider2D>().enabled);
        Play(0.55f);
        Assert.Equal(Vector3.zero, accBall.transform.localScale);
        Assert.InRange(ball.BallRigidbody.velocity.y, 16f, 18f);

        Place("Obstacle", new Vector2(0, 161), ThirdObjType.Obstacle);
        FreeBallAt(new Vector2(0, 160.8f), new Vector2(0, 3));
        Play(0.05f);
        // Entering at 3 upward, the ball is still moving up at 2.5 to 3 after 0.05 seconds.
        Assert.InRange(ball.BallRigidbody.velocity.y, 2.5f, 3f);
    }

    [Fact]
    public void UnstableNodeFallsThreeSecondsAfterAHookAndSnipeNodeSlowsTheBallNearItsSide()
    {
        OpenLevel(1);
        // Two types make a node that can be hooked and is also unstable.
        Node unstable = Place("Unstable", new Vector2(0, 101.5f), ThirdObjType.CommonNode2, ThirdObjType.UnstableNode).GetComponent<Node>();
        FreeBallAt(new Vector2(0, 100), Vector2.zero);
        EventManager.instance.notify("Ball.FindAndConnectTarget");
        Play(0.2f);
        Assert.True(TheBall.Connected);
        // 0.2 and 2.7 seconds make 2.9 seconds hooked, so the node is still shaking and not
        // falling; the next 0.2 seconds pass the three-second mark.
        Play(2.7f);
        Assert.False(unstable.isFalling);
        Assert.Equal("Shake", unstable.NodeAnic.state);
        Play(0.2f);
        Assert.True(unstable.isFalling);
        Play(0.5f);
        // After 0.5 seconds of falling, the node is below its placed height of 101.5.
        Assert.True(unstable.transform.position.y < 101f);

        Node snipe = Place("Snipe", new Vector2(0, 131.5f), ThirdObjType.CommonNode1, ThirdObjType.SnipeNode).GetComponent<Node>();
        FreeBallAt(new Vector2(0, 130), Vector2.zero);
        EventManager.instance.notify("Ball.FindAndConnectTarget");
        bool slowed = false;
        // Allows up to 600 frames, that is 10 seconds, for the swing to bring the ball to where
        // the snipe node slows it and gravity drops below 0.05.
        for (int i = 0; i < 600 && !slowed; i++)
        {
            Engine.Frame();
            slowed = snipe.IsSlowStatus && TheBall.BallRigidbody.gravityScale < 0.05f;
        }
        Assert.True(slowed);
        EventManager.instance.notify("Ball.ReleaseConnectedTarget");
        // Releasing sets the gravity scale back to 0.5 at once, compared to 3 decimal places.
        Assert.Equal(0.5f, TheBall.BallRigidbody.gravityScale, 3);
    }

    [Fact]
    public void BallLeavingBySideEdgeComesBackOnTheOtherSide()
    {
        OpenLevel(1);
        float y = Camera.main.transform.position.y;
        // Starts at the right edge moving right at 6; 0.3 seconds later the ball must be on the
        // left, between -2.3 and -1.
        Ball ball = FreeBallAt(new Vector2(2.2f, y), new Vector2(6, 2));
        Play(0.3f);
        Assert.InRange(ball.transform.position.x, -2.3f, -1f);
        Assert.NotNull(Object("WaitForDieTrail"));
        // The old trail is left in the scene as WaitForDieTrail, apart from the trail the ball now
        // has.
        Assert.NotSame(ball.Trail.gameObject, Object("WaitForDieTrail"));
    }

    [Fact]
    public void InterstitialShowsAfterAWinPastTheAdsLevelAndNotAfterASecondWinWithinNinetySeconds()
    {
        PlayerPrefs.SetInt("GameDataManager.RemoveAds", 0);
        int shown = game.LogCount("interstitial shown");
        // Level 20 is the fetched ads level; this test expects an interstitial after a win there.
        OpenLevel(FetchedAdsBeginLevel);
        Win();
        Play(1.1f);
        // There is no interstitial 1.1 seconds after the win, but there is one by 1.3 seconds.
        Assert.Equal(shown, game.LogCount("interstitial shown"));
        Play(0.2f);
        Assert.Equal(shown + 1, game.LogCount("interstitial shown"));

        Click("NextLevel");
        Play(0.2f);
        Win();
        Play(1.5f);
        // This second win comes well within ninety seconds of the first ad, so the count must not
        // change.
        Assert.Equal(shown + 1, game.LogCount("interstitial shown"));
    }
}
