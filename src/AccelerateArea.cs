/*
 * Handles a ball entering this trigger when it is not connected to a node. It cuts the ball to
 * speed 3 along its current heading, then, in the callback passed to
 * CoroutineHelper.CoroutineDelay with 0.5 seconds, clears its rotation and spin and sends it
 * straight up at MaxSpeed. Colliders with any other tag are ignored.
 */
using EasyMessageSystem;
using UnityEngine;

public class AccelerateArea : MessageSystemBehaviour {
        const float MaxSpeed = 18;
        private void OnTriggerEnter2D (Collider2D other) {
                switch (other.gameObject.tag) {
                        case "Ball":
                                Ball ball = other.gameObject.GetComponent<Ball> ();
                                if (CanEffect (ball)) {

                                        // Normalizing keeps the heading and only replaces the
                                        // speed, so every ball enters the delay at the same speed
                                        // of 3.
                                        ball.BallRigidbody.velocity = ball.BallRigidbody.velocity.normalized * 3f;
                                        StartCoroutine (CoroutineHelper.CoroutineDelay (0.5f, () => {
                                                ball.transform.rotation = Quaternion.identity;
                                                ball.BallRigidbody.angularVelocity = 0f;
                                                ball.BallRigidbody.velocity = Vector2.up * MaxSpeed;
                                        }));
                                }
                                break;
                        default:
                                break;
                }
        }

        /// <summary>
        /// A connected ball is left alone.
        /// </summary>
        private bool CanEffect (Ball ball) {
                if (ball.Connected) {
                        return false;
                }

                return true;
        }
}
