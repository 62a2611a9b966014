/*
 * Works as a one-shot pickup for the first ball that enters. It turns off this object's collider
 * so the trigger cannot fire again and shrinks the object to zero scale over 0.5 seconds with
 * iTween. It then gives the ball the same slow-then-launch treatment as AccelerateArea. Unlike the
 * area, it also acts on a connected ball, first sending Ball.ReleaseConnectedTarget and only then
 * changing the ball's velocity.
 */
using EasyMessageSystem;
using UnityEngine;

public class AccelerateBall : MonoBehaviour {

        const float MaxSpeed = 18;

        private void OnTriggerEnter2D (Collider2D other) {
                switch (other.gameObject.tag) {
                        case "Ball":
                                //Fixed : 采用开关关闭碰撞
                                transform.GetComponent<Collider2D> ().enabled = false;
                                //Fixed : 采用缩放来消除
                                iTween.ScaleTo (this.gameObject, Vector3.zero, 0.5f);

                                Ball ball = other.gameObject.GetComponent<Ball> ();
                                if (ball.Connected) {
                                        EventManager.instance.notify ("Ball.ReleaseConnectedTarget", null);
                                }
                                ball.BallRigidbody.velocity = ball.BallRigidbody.velocity.normalized * 3f;
                                // After the delay, rotation and spin are zeroed and the velocity
                                // is set to exactly 18 straight up, whatever speed the ball had on
                                // entry.
                                StartCoroutine (CoroutineHelper.CoroutineDelay (0.5f, () => {
                                        ball.transform.rotation = Quaternion.identity;
                                        ball.BallRigidbody.angularVelocity = 0f;
                                        ball.BallRigidbody.velocity = Vector2.up * MaxSpeed;
                                }));
                                break;
                        default:
                                break;
                }
        }

        private bool CanEffect (Ball ball) {
                if (ball.Connected) {
                        return false;
                }

                return true;
        }

}
