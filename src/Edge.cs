/*
 * Makes the side walls wrap around. When a free ball leaves a wall's trigger, it is moved just
 * inside the opposite wall. Its trail is swapped for a copy so the old trail does not streak
 * across the screen. The steps run in order: the trail's parent and offset are saved before
 * detaching, and the copy is made after the move.
 */
using UnityEngine;
using EasyMessageSystem;

public class Edge : MonoBehaviour
{
    public EdgePosition Position;

    Transform trailParent;
    Vector3 trailPosition;

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag.Equals(MessageSystemEvents.Tag.Ball))
        {
            Ball ball = other.GetComponent<Ball>();
            // No wrap while the rope is extending.
            if (ball.Connected == false)
                if (ball.Line.Status != BallLine.LineStatus.Extending)
                {
                    PrepareDestroyCurrentTrail(ball);
                    FixBallPosition(ball);
                    GenerateNewTrailLikePreOne(ball);
                }
        }
    }

    void PrepareDestroyCurrentTrail(Ball ball)
    {
        trailParent = ball.Trail.gameObject.transform.parent;
        trailPosition = ball.Trail.gameObject.transform.localPosition;

        GameObject destroyTrail = ball.Trail.gameObject;
        // The old trail stays in the world at the ball's level and is destroyed after its trail
        // time, once it has faded.
        ball.Trail.gameObject.transform.parent = ball.transform.parent;
        ball.Trail.gameObject.name = "WaitForDieTrail";
        StartCoroutine(CoroutineHelper.CoroutineDelay(ball.Trail.time, () =>
        {
            Destroy(destroyTrail);
        }));
    }

    void GenerateNewTrailLikePreOne(Ball ball)
    {
        var trail = Instantiate(ball.Trail.gameObject);
        trail.name = "Trail";
        trail.transform.parent = trailParent;
        trail.transform.localPosition = trailPosition;
        ball.Trail = trail.GetComponent<TrailRenderer>();
    }

    void FixBallPosition(Ball ball)
    {
        // A ball moving back into play, such as rightward past the left wall, is not moved.
        if (ball.BallRigidbody.velocity.x > 0 && Position == EdgePosition.Left)
            return;
        if (ball.BallRigidbody.velocity.x < 0 && Position == EdgePosition.Right)
            return;

        // Mirrors across x = 0. For a left edge at x = -3, the ball goes to x = 2.65.
        float fixX = Mathf.Abs(this.transform.position.x);
        fixX -= 0.35f;
        var v2 = (Vector2)ball.transform.position;

        if (Position == EdgePosition.Left)
            v2.x = fixX;
        else
            v2.x = -fixX;

        ball.transform.position = v2;
    }
}
