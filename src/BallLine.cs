/*
 * Draws the rope between the ball and a target as a per-frame state machine. LinkIt starts
 * extending. Reaching the target switches to Hooked and runs the callback once. Overshooting
 * MaxLength, or calling ReleaseLink, starts shrinking, which ends back in StanBy. Steps are a
 * fixed distance per frame, not per second.
 */
using UnityEngine;
using EasyMessageSystem;

public class BallLine : MessageSystemBehaviour
{
    public enum LineStatus
    {
        StanBy,
        Extending,
        Shrinking,
        Hooked,
    }

    public Ball BallRef;
    public LineRenderer Line;
    [HideInInspector]
    public float MaxLength = 2f;
    float ExtendingSpeed = 0.5f;
    float ShrinkingSpeed = 0.5f;

    public LineStatus Status = LineStatus.StanBy;
    float CurrentExtendLength = 0f;
    Transform LinkTarget = null;
    System.Action OnHookedTargetAction = null;

    void Update()
    {
        UpdateLine();
    }

    public void LinkIt(Transform tran, System.Action onHookedTargetAction)
    {
        LinkTarget = tran;
        OnHookedTargetAction = onHookedTargetAction;
        CurrentExtendLength = 0;
        Status = LineStatus.Extending;
    }
    public void ReleaseLink()
    {
        Status = LineStatus.Shrinking;
    }

    void UpdateLine()
    {
        switch (Status)
        {
            case LineStatus.StanBy:
                Line.SetPosition(0, this.transform.position);
                Line.SetPosition(1, this.transform.position);
                break;
            case LineStatus.Extending:
                // 1.5 + 0.5 = 2 is still allowed; the next step would pass 2, so the rope
                // retracts. A node 2.3 away hooks at length 2.0 because 0.3 remains, while one 2.6
                // away is missed.
                if (CurrentExtendLength + ExtendingSpeed > MaxLength)
                {
                    Status = LineStatus.Shrinking;
                }
                else
                {
                    CurrentExtendLength += ExtendingSpeed;
                    Vector3 p1 = BallRef.transform.position;
                    Vector3 dir = (LinkTarget.position - p1).normalized;
                    var nextPos = p1 + dir * CurrentExtendLength;

                    var length = Vector2.Distance(LinkTarget.position, nextPos);
                    // Snaps to the target once less than one step plus 0.01 remains, which keeps
                    // the last step from overshooting.
                    if (length < ExtendingSpeed + 0.01f)
                    {
                        nextPos = LinkTarget.position;
                        Status = LineStatus.Hooked;
                        // Uses the real distance so that a later shrink starts from the rope's
                        // true length.
                        CurrentExtendLength = Vector2.Distance(LinkTarget.position, p1);
                        OnHookedTargetAction();
                    }

                    Line.SetPosition(0, p1);
                    Line.SetPosition(1, nextPos);
                }
                break;
            case LineStatus.Hooked:
                Line.SetPosition(0, this.transform.position);
                // Relies on the hook callback having set the joint's connectedBody.
                Line.SetPosition(1, BallRef.DistanceJoint.connectedBody.transform.position);
                break;
            case LineStatus.Shrinking:
                {
                    CurrentExtendLength -= ShrinkingSpeed;
                    Vector3 p1 = BallRef.transform.position;
                    // Retracts along the last drawn direction, so it works whether or not a target
                    // was reached. It stops once the rope is within 0.51 of the ball.
                    Vector3 dir = (Line.GetPosition(1) - p1).normalized;
                    var nextPos = p1 + dir * CurrentExtendLength;

                    var length = Vector2.Distance(p1, nextPos);
                    if (length < ShrinkingSpeed + 0.01f)
                    {
                        nextPos = p1;
                        Status = LineStatus.StanBy;
                        CurrentExtendLength = 0;
                    }

                    Line.SetPosition(0, p1);
                    Line.SetPosition(1, nextPos);
                }
                break;
        }
    }
}
