/*
 * Represents a node the ball attaches to. Its pull strength Force comes from its size, and its
 * Type is handled as Common, Snipe or Unstable. MapManager sets NodeSize and Type and then calls
 * Init, which turns on the matching display. OnConnectBall and OnReleaseBall bracket a connection,
 * and Update tracks the ball's swing around the node during it. A Snipe node uses that swing to
 * delay, and then toggle, a slowed state that divides Force by 16 and passes 1/16 to the ball's
 * ChangeVelocity. An Unstable node starts a timed shake that ends in a fall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Node : MonoBehaviour {
        public Animator NodeAnic;
        //高亮等级
        [HideInInspector]
        public int NodeSize = 1;

        //节点类型
        [HideInInspector]
        public NodeType Type;

        [HideInInspector]
        public float Force;

        [HideInInspector]
        public RotateDir Dir;

        [HideInInspector]
        public GameObject HighLight;

        public GameObject[] UnstablesDisplay;
        public GameObject[] SnipesDisplay;

        [HideInInspector]
        public Rigidbody2D NodeRigidbody;

        /// <summary>
        /// A Snipe node divides its Force by this while slowed and multiplies it back afterwards.
        /// </summary>
        public const float SlowScaleBecauseOfSnipe = 16f;

        [HideInInspector]
        public bool IsSlowStatus = false;
        // To Calc that time by allow ball rotate consume player suction energy
        float BallRotatedAngle;
        Vector2 BallDirCache;

        //use to calc how long time would execute slow logic
        float ConsumeAngel;

        Ball CurrentConnectBall;

        [HideInInspector]
        public bool isFalling = false;

        private void Awake () {
                NodeRigidbody = GetComponent<Rigidbody2D> ();
        }

        void Update () {
                //consume check
                if (CurrentConnectBall != null) {
                        Vector2 dirNow = CurrentConnectBall.transform.position - transform.position;
                        // Vector2.Angle is unsigned, from 0 to 180, so each frame measures the
                        // swing since the previous frame whatever its direction. OnConnectBall
                        // seeds BallDirCache for the first frame.
                        float angle = Vector2.Angle (BallDirCache, dirNow);
                        BallRotatedAngle += angle;

                        BallDirCache = dirNow;

                        // ConsumeAngel counts down the degrees the ball must still sweep before a
                        // Snipe node may slow it, and it stops at 0.
                        if (ConsumeAngel > 0) {
                                ConsumeAngel -= angle;
                                ConsumeAngel = ConsumeAngel < 0 ? 0 : ConsumeAngel;
                        }
                }

                //slow logic
                if (Type == NodeType.Snipe && CurrentConnectBall != null && ConsumeAngel <= 0) {
                        if (IsInSlowCondition ()) {
                                if (!IsSlowStatus) {
                                        IsSlowStatus = true;
                                        Force /= SlowScaleBecauseOfSnipe;
                                        CurrentConnectBall.ChangeVelocity (1 / SlowScaleBecauseOfSnipe);
                                }
                        } else {
                                if (IsSlowStatus) {
                                        IsSlowStatus = false;
                                        Force *= SlowScaleBecauseOfSnipe;
                                        CurrentConnectBall.ChangeVelocity (SlowScaleBecauseOfSnipe);
                                }
                        }
                }
        }

        /// <summary>
        /// 初始化表现相关：力，样式，高亮，类型
        /// </summary>
        public void Init () {
                Force = NodeSizeToForce (NodeSize);

                // Expects a child path Display/Style-<NodeSize>; if it is missing, Find returns
                // null and the next line throws.
                Transform TypeTran = transform.Find ("Display").Find ("Style-" + NodeSize);
                TypeTran.gameObject.SetActive (true);

                HighLight = TypeTran.Find ("Outline").gameObject;

                switch (Type) {
                        case NodeType.Common:
                                break;

                        case NodeType.Snipe:
                                // The display arrays are indexed by NodeSize - 1, so sizes 1 to 3
                                // use elements 0 to 2.
                                SnipesDisplay[NodeSize - 1].SetActive (true);
                                break;

                        case NodeType.Unstable:
                                UnstablesDisplay[NodeSize - 1].SetActive (true);
                                break;
                        default:
                                break;
                }

                name = "Node-Size" + NodeSize + "-" + Type;
        }

        /// <summary>
        /// 设置节点高亮（拖尾效果）
        /// </summary>
        public void SetHighLight (bool visiable) {
                // HighLight is assigned only in Init, so Init must run before this.
                HighLight.SetActive (visiable);
        }

        /// <summary>
        /// 通知节点，球已吸附
        /// </summary>
        public void OnConnectBall (Ball ball) {
                BallRotatedAngle = 0;
                ConsumeAngel = 0;
                BallDirCache = ball.transform.position - transform.position;
                CurrentConnectBall = ball;
                switch (Type) {
                        case NodeType.Unstable:
                                // OnReleaseBall does not stop this coroutine, so the node still
                                // shakes and falls after the ball leaves.
                                StartCoroutine (BecomeUnstableDely ());
                                break;

                        case NodeType.Snipe:
                                break;

                        case NodeType.Common:
                        default:
                                break;
                }

                if (Type == NodeType.Snipe) {
                        Vector2 nodeFrontDir = CurrentConnectBall.BallRotateDir == RotateDir.Anticlockwise ? Vector2.right : Vector2.left;
                        Vector2 nodeToBallDir = CurrentConnectBall.transform.position - transform.position;

                        float beforeConsume = Vector2.Angle (nodeFrontDir, nodeToBallDir);
                        // The front is right for an anticlockwise ball and left otherwise. If the
                        // ball attaches less than 75 degrees from the front, it must first sweep
                        // extra degrees. At 20 degrees that is 55 when the ball is above the node
                        // and 20 + 75 = 95 when it is below. At 75 or more, ConsumeAngel stays 0.
                        float stillNeedConsume = 75;

                        if (beforeConsume < stillNeedConsume) {
                                if (ball.transform.position.y > transform.position.y) {
                                        ConsumeAngel = stillNeedConsume - beforeConsume;
                                } else {
                                        ConsumeAngel = beforeConsume;
                                        ConsumeAngel += stillNeedConsume;
                                }
                                Log.i ("ConsumeAngel " + ConsumeAngel);
                        }
                }
        }

        /// <summary>
        /// 通知节点，球已释放
        /// </summary>
        public void OnReleaseBall () {
                // Force is restored here without calling ChangeVelocity, because the ball
                // reference has just been cleared.
                CurrentConnectBall = null;
                if (IsSlowStatus) {
                        IsSlowStatus = false;
                        Force *= SlowScaleBecauseOfSnipe;
                }
        }

        IEnumerator BecomeUnstableDely () {
                float delayTime = 2;
                float shakeTime = 1;

                // Two seconds after connecting, the Shake trigger fires; one second later
                // StopShake fires and the node falls.
                yield return new WaitForSeconds (delayTime);
                NodeAnic.SetTrigger ("Shake");
                yield return new WaitForSeconds (shakeTime);
                NodeAnic.SetTrigger ("StopShake");
                BeginFall ();
        }

        void BeginFall () {
                // Force 0 removes the pull, and the Dynamic body with mass 999 is then moved by
                // physics.
                Force = 0;
                NodeRigidbody.mass = 999;
                NodeRigidbody.bodyType = RigidbodyType2D.Dynamic;
                isFalling = true;
        }

        #region Utils

        /// <summary>
        /// Sizes 1, 2 and 3 give 6, 9 and 12; any other value gives 15.
        /// </summary>
        public static int NodeSizeToForce (int type) {
                switch (type) {
                        case 1:
                                return 6;
                        case 2:
                                return 9;
                        case 3:
                                return 12;
                        default:
                                return 15;
                }
        }
        #endregion

        #region Condition
        bool IsInSlowCondition () {
                if (Type != NodeType.Snipe || CurrentConnectBall == null) {
                        return false;
                }

                Vector2 nodeFrontDir = CurrentConnectBall.BallRotateDir == RotateDir.Anticlockwise ? Vector2.right : Vector2.left;
                Vector2 nodeToBallDir = CurrentConnectBall.transform.position - transform.position;

                // The ball counts as in slow range within 30 degrees of the front on either side.
                if (Vector2.Angle (nodeFrontDir, nodeToBallDir) < 30) {
                        return true;
                }

                return false;
        }
        #endregion
}
