/*
 * Raises BallTouchBottomEdge when the ball enters this trigger while free of any node and moving
 * down, so a ball that is swinging or rising through it is ignored.
 */
using UnityEngine;
using EasyMessageSystem;

public class BottomEdge : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        switch (other.tag)
        {
            case "Ball":
                var ball = other.GetComponent<Ball>();
                if (ball.Connected == false)
                {
                    if (ball.BallRigidbody.velocity.y < 0)
                    {
                        EventManager.instance.notify(MessageSystemEvents.Edge.BallTouchBottomEdge);
                    }
                }
                break;
        }
    }
}
