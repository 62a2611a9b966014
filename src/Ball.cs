/*
 * Keeps the ball either hanging from a node on a distance joint or flying free, and switches
 * between the two on each action event. Connecting picks the nearest node on screen and has
 * BallLine animate a rope toward it. Only when the rope hooks does it enable the joint and choose
 * a spin direction. Releasing reels the rope in, disables the joint and broadcasts the exit angle.
 * While the ball is attached, FixedUpdate pushes it along the tangent every physics step.
 * ChangeVelocity slows this ball's simulation by scaling gravity and velocity and by applying that
 * push on fewer steps.
 */
using EasyMessageSystem;
using UnityEngine;

public class Ball : MessageSystemBehaviour
{
    [HideInInspector]
    public RotateDir BallRotateDir
    { 
        get {
            if (RotateFlag == -1)
                return RotateDir.Clockwise;
            else
                return RotateDir.Anticlockwise;
        }
    }
    public BallLine Line;
    public SpriteRenderer BallDisplay;
    public TrailRenderer Trail;

    [HideInInspector]
    public Rigidbody2D BallRigidbody;
    [HideInInspector]
    public DistanceJoint2D DistanceJoint;
    /// <summary>
    /// The enabled joint is the only record of attachment, and it is switched on only in the hook
    /// callback, so this stays false while the rope is still extending.
    /// </summary>
    public bool Connected
    {
        get { return DistanceJoint.enabled; } 
    }

    /// <summary>
    /// Seconds spent nearly motionless while attached; after 0.5 the spin reverses.
    /// </summary>
    float StaticTime = 0.0f;
    int RotateFlag = 1;
    int FixedUpdateCounter = 0;
    /// <summary>
    /// N here means the tangential push runs on one physics step in N; the other steps get an
    /// upward force instead.
    /// </summary>
    int FixedUpdateController = 1;

    void Awake()
    {
        BallRigidbody = GetComponent<Rigidbody2D>();
        DistanceJoint = GetComponent<DistanceJoint2D>();

        RegisterEvent(MessageSystemEvents.Ball.ReleaseConnectedTarget, ReleaseConnectedBody);
        RegisterEvent(MessageSystemEvents.Ball.FindAndConnectTarget, FindAndConnectTarget);
        RegisterEvent(MessageSystemEvents.Ball.OnAction, OnAction);
        RegisterEvent(MessageSystemEvents.Ball.InitSkin, InitSkin);
        RegisterEvent(MessageSystemEvents.Ball.Revive, Revive);

        RegisterEvent(MessageSystemEvents.Game.Fail, OnFail);
        RegisterEvent(MessageSystemEvents.Game.Continue, ContinueGame);
    }
    void Start()
    {
        // Sent in Start, after every Awake has run, so listeners that register in their own Awake
        // are already in place.
        EventManager.instance.notify(MessageSystemEvents.Ball.RegisterBall, new EventMessage(this));
    }
    void OnAction(EventMessage msg)
    {
        if (Connected)
            ReleaseConnectedBody();
        else
            FindAndConnectTarget();
    }
    void ReleaseConnectedBody(EventMessage msg = null)
    {
        if (Connected)
        {
            EventManager.instance.notify(MessageSystemEvents.Ball.OnReelLine);
            Node node = DistanceJoint.connectedBody.GetComponent<Node>();
            // Vector2.Angle is unsigned, 0 to 180: a ball directly right of its node gives 180
            // when clockwise and 0 when anticlockwise.
            float angle = 0;//这个表示当释放时小球的旋转角度。记得用Vector2.angle就行
            if (BallRotateDir == RotateDir.Clockwise)
                angle = Vector2.Angle((transform.position - node.transform.position).normalized, Vector2.left);
            else
                angle = Vector2.Angle((transform.position - node.transform.position).normalized, Vector2.right);

            // The slowdown is applied before the joint goes, so the ball leaves the node at the
            // reduced speed.
            if (node.IsSlowStatus)
                ChangeVelocity(Node.SlowScaleBecauseOfSnipe);

            Line.ReleaseLink();
            DistanceJoint.enabled = false;
            node.OnReleaseBall();
            EventManager.instance.notify(MessageSystemEvents.Ball.OnReleaseConnectedTarget, new EventMessage(angle));
            Log.i("angle " + angle);
        }
    }
    void FindAndConnectTarget(EventMessage msg = null)
    {
        // Because Connected is false during extension, a second call while the rope is still
        // travelling restarts LinkIt, possibly toward a different node.
        if (Connected)
            return;

        EventManager.instance.notify(MessageSystemEvents.Ball.OnFindAndConnectTarget);

        Node node = FindConnectTarget();
        if (node != null)
        {
            EventManager.instance.notify(MessageSystemEvents.Ball.OnSprayLine);
            // BallLine runs this callback once, on the frame the rope end reaches the node; until
            // then no joint holds the ball.
            Line.LinkIt(node.transform, () =>
            {
                DistanceJoint.enabled = true;
                DistanceJoint.connectedBody = node.NodeRigidbody;
                EventManager.instance.notify(MessageSystemEvents.Ball.OnConnectNode);

                BallRigidbody.angularVelocity = 0;
                // Turns the ball so its local up axis points at the node.
                transform.rotation = Quaternion.FromToRotation(Vector2.up, DistanceJoint.connectedBody.transform.position - this.transform.position);

                Vector2 defaultDir = GetBallDefaltRotateDir();
                switch (node.Dir)
                {
                    case RotateDir.Default:
                        {
                            // Keeps the current motion. With tangent (1,0) and velocity (1,-1),
                            // the angles are 45 against 135, so RotateFlag becomes 1.
                            if (Vector2.Angle(BallRigidbody.velocity.normalized, defaultDir) < Vector2.Angle(BallRigidbody.velocity.normalized, -defaultDir))
                                RotateFlag = 1;
                            else
                                RotateFlag = -1;
                            break;
                        }
                    case RotateDir.Clockwise:
                        RotateFlag = -1;
                        break;
                    case RotateDir.Anticlockwise:
                        RotateFlag = 1;
                        break;
                }

                node.OnConnectBall(this);
            });
        }
        else
        {
            Log.i("Can Not Find ConnectTarget!");
        }
    }
    Vector2 GetBallDefaltRotateDir()
    { 
        // Rotates the ball-to-node vector a quarter turn: (0,2) becomes (2,0), normalized to
        // (1,0).
        Vector2 vec = DistanceJoint.connectedBody.transform.position - this.transform.position;
        Vector2 defaultDir = new Vector2(vec.y, -vec.x).normalized;
        return defaultDir.normalized;
    }

    public Node FindConnectTarget()
    {
        Node node = null;
        // The search radius is half the view height. It returns the nearest Node-tagged collider
        // that is not below the camera's bottom edge, or null if none qualifies.
        var col2Ds = Physics2D.OverlapCircleAll(transform.position, Camera.main.orthographicSize);
        if (col2Ds.Length > 0)
        {
            foreach (var col in col2Ds)
            {
                if (col.tag.Equals(MessageSystemEvents.Tag.Node))
                {
                    if (col.transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize)
                        continue;

                    if (node == null)
                    {
                        node = col.GetComponent<Node>();
                        continue;
                    }

                    if (Vector2.Distance(transform.position, col.transform.position) <
                        Vector2.Distance(transform.position, node.transform.position))
                        node = col.GetComponent<Node>();
                }
            }
        }

        return node;
    }

    void OnFail(EventMessage msg)
    {
        ReleaseConnectedBody();
    }
    void InitSkin(EventMessage msg)
    {
        BallSkin skin = msg.getParam<BallSkin>();
        // The anchor is set from the skin before any joint is made.
        this.DistanceJoint.anchor = skin.JointAnchor;
        this.Trail.startColor = skin.TrailColor;

        Sprite targetSprite = Resources.Load<Sprite>("Res/BallSkin/" + skin.Name);
        // A temporary SpriteRenderer is added so that the PolygonCollider2D added next takes its
        // outline from the new sprite. DestroyImmediate removes the old collider and the helper
        // renderer at once rather than at frame end.
        SpriteRenderer originRenderer = this.gameObject.AddComponent<SpriteRenderer>();
        originRenderer.sprite = targetSprite;

        this.BallDisplay.sprite = targetSprite;
        this.BallDisplay.color = Color.white;

        DestroyImmediate(GetComponent<Collider2D>());
        this.gameObject.AddComponent<PolygonCollider2D>();
        DestroyImmediate(originRenderer);

        var bounds = targetSprite.rect;
        float max = Mathf.Max(bounds.width, bounds.height);
        // Scales by the sprite's larger side in pixels, relative to the current scale. For 200 px,
        // the scale becomes current / 2 * 1.5, which is 0.75 of it.
        this.transform.localScale = this.transform.localScale / (max / 100f) * 1.5f;
    }
    void Update()
    {
        // BallEffect follows the ball through this per-frame broadcast.
        NotifyPosition();

    }
    void NotifyPosition()
    {
        EventManager.instance.notify(MessageSystemEvents.Ball.UpdatePosition, new EventMessage(this));
    }
    void ContinueGame(EventMessage msg = null)
    {
        Revive();
    }
    void Revive(EventMessage msg = null)
    {
        // Places the ball one unit below the camera's bottom edge, launches it straight up and
        // clears its spin; the joint is left as it is.
        Vector3 pos = Camera.main.transform.position;
        pos.z = 0;
        pos.y = pos.y - Camera.main.orthographicSize - 1;
        this.transform.position = pos;

        this.BallRigidbody.velocity = Vector2.up * GlobalConfig.BallForceWhenContinueGame;
        this.transform.rotation = Quaternion.identity;
        this.BallRigidbody.angularVelocity = 0;
    }

    void FixedUpdate()
    {
        // The counter only advances when the controller is above 1. With a controller of 4, steps
        // 0, 4, 8 and so on run this branch, whether the ball is connected or not.
        if (FixedUpdateController == 1 || ((FixedUpdateCounter++) % FixedUpdateController == 0))
        {
            if (Connected)
            {
                Node node = DistanceJoint.connectedBody.GetComponent<Node>();
                BallRigidbody.AddForce(GetBallDefaltRotateDir() * RotateFlag * node.Force);
                // StaticTime resets only on detach or reversal, so short still spells add up
                // across the whole attachment.
                if (BallRigidbody.velocity.magnitude <= 0.01f)
                {
                    StaticTime += Time.fixedDeltaTime;
                    if (StaticTime >= 0.5f)
                    {
                        RotateFlag = -RotateFlag;
                        StaticTime = 0;
                    }
                }
            }
            else
            {
                StaticTime = 0;
            }

        }
        else
        {
            // On skipped steps, an upward force of the gravity vector times gravityScale is
            // applied; this works against gravity.
            BallRigidbody.AddForce(Vector2.up * -Physics2D.gravity * BallRigidbody.gravityScale);
        }
    }

    public void ChangeVelocity(float scale)
    { 
        // Gravity, velocity and spin are scaled together. The step divider is the truncated
        // reciprocal: 0.5 gives 2 and 0.3 gives 3, while any scale of 1 or more gives 1, which
        // runs every step.
        BallRigidbody.gravityScale *= scale;
        BallRigidbody.velocity *= scale;
        BallRigidbody.angularVelocity *= scale;
        FixedUpdateCounter = 0;
        if (scale < 1)
            FixedUpdateController = (int)(1 / scale);
        else
            FixedUpdateController = 1;
    }
}
