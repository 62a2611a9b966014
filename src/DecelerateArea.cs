/*
 * Halves the speed of a ball passing upward through this trigger while keeping its direction.
 * Connected balls, and balls moving down or only sideways, are not touched.
 */
using EasyMessageSystem;
using UnityEngine;

public class DecelerateArea : MessageSystemBehaviour {

        private void OnTriggerEnter2D (Collider2D other) {
                switch (other.gameObject.tag) {
                        case "Ball":
                                Ball ball = other.gameObject.GetComponent<Ball> ();
                                if (CanEffect (ball)) {
                                        // For example, velocity (3, 4) has magnitude 5, which
                                        // halves to 2.5; the direction (0.6, 0.8) then gives (1.5,
                                        // 2).
                                        float ballVelocity = ball.BallRigidbody.velocity.magnitude;
                                        ballVelocity /= 2;

                                        Vector2 dir = ball.BallRigidbody.velocity.normalized;
                                        ball.BallRigidbody.velocity = dir * ballVelocity;
                                }
                                break;
                        default:
                                break;
                }
        }

        private bool CanEffect (Ball ball) {
                if (ball.Connected) {
                        return false;
                }

                // Requiring y above 0 means a ball falling back down through the line is not
                // slowed a second time.
                if (ball.BallRigidbody.velocity.y <= 0) {
                        return false;
                }

                return true;
        }
}
