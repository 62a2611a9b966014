/*
 * Starts challenge mode from the start screen with a stored next level of 26 and a best score of
 * 3. It then lifts the ball by hand to half the highest node's height, checks that new nodes
 * appear more than 5 above the old top, and lets the ball fall until the challenge finish panel
 * shows. The whole-number height the ball reached must become the new stored best and the shown
 * score.
 */
using System.Linq;
using EasyMessageSystem;
using UnityEngine;
using Xunit;
using static GameFixture;

[Collection("Game")]
public class ChallengeTests
{
    [Fact]
    public void ChallengeModeOpensAtLevelTwentySixAndItsMapGrowsAsTheBallClimbs()
    {
        PlayerPrefs.SetInt("GameDataManager.NextLevel", 26);
        PlayerPrefs.SetInt("GameDataManager.BestScore", 3);
        OpenStart();
        Click("StartChallengeMode");
        Play(0.2f);
        Assert.Equal("Game", Scene);
        Assert.True(Shown("ChallengeStatus"));
        Assert.False(Shown("LevelStatus"));

        float top = Engine.Objects().Where(o => o.GetComponent<Node>() != null).Max(o => o.transform.position.y);
        EventManager.instance.notify("Ball.ReleaseConnectedTarget");
        // The velocity is zeroed on each step so that only the hand-set position moves the ball,
        // and each frame lets the map add nodes above it.
        while (TheBall.transform.position.y < top / 2)
        {
            TheBall.transform.position += Vector3.up * 0.2f;
            TheBall.BallRigidbody.velocity = Vector2.zero;
            Engine.Frame();
        }
        Assert.True(Engine.Objects().Where(o => o.GetComponent<Node>() != null).Max(o => o.transform.position.y) > top + 5);

        // Truncated height, for example 40.7 gives 40, which must beat the stored best of 3 for
        // NewBest to show.
        int height = (int)TheBall.transform.position.y;
        Play(4f);
        Assert.True(Shown("FinishPanelForChallengeMode"));
        Assert.True(Shown("NewBest"));
        Assert.Equal(height, PlayerPrefs.GetInt("GameDataManager.BestScore", 0));
        Assert.Equal(height.ToString(), Text("Canvas/FinishPanelForChallengeMode/Score"));
    }
}
