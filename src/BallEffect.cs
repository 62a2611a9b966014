/*
 * Drives the ball's visual effects from events. The effect object copies the ball's position each
 * time the ball broadcasts it. A fire ray is stretched to a requested length and its start and
 * stop animations are triggered. The ray is tinted from the skin's trail colour.
 */
using UnityEngine;
using EasyMessageSystem;

public class BallEffect : MessageSystemBehaviour
{
    public Animator FireRayAnic;
    /// <summary>
    /// Stop only fires the trigger when a start has gone before it, so a stray StopFire is never
    /// queued on the animator.
    /// </summary>
    bool IsFiringRay;

    void Awake()
    {
        RegisterEvent(MessageSystemEvents.Ball.InitSkin, InitSkin);
        RegisterEvent(MessageSystemEvents.Ball.UpdatePosition, UpdatePosition);
        RegisterEvent(MessageSystemEvents.BallEffect.StartFireRay, StartFireRay);
        RegisterEvent(MessageSystemEvents.BallEffect.StopFireRay, StopFireRay);
    }

    void Start()
    {

    }
    void UpdatePosition(EventMessage msg)
    {
        this.transform.position = msg.getParam<Ball>().transform.position;
    }
    void StartFireRay(EventMessage msg)
    {
        float length = msg.getParam<float>();
        // The length is written to the parent's x scale, stretching the whole ray.
        Vector3 scale = FireRayAnic.transform.parent.localScale;
        scale.x = length;
        FireRayAnic.transform.parent.localScale = scale;

        FireRayAnic.SetTrigger("StartFire");
        IsFiringRay = true;
    }
    void StopFireRay(EventMessage msg)
    {
        if (IsFiringRay)
        {
            FireRayAnic.SetTrigger("StopFire");
            IsFiringRay = false;
        }
    }
    void InitSkin(EventMessage msg)
    {
        BallSkin skin = msg.getParam<BallSkin>();

        var rayIn = FireRayAnic.transform.FindChild("RayIn").GetComponent<SpriteRenderer>();
        var rayOut = FireRayAnic.transform.FindChild("RayOut").GetComponent<SpriteRenderer>();

        // The inner ray is halfway between the trail colour and white; the outer ray is the trail
        // colour at half alpha.
        rayIn.color = Color32.Lerp(skin.TrailColor, Color.white, 0.5f);
        var c = skin.TrailColor;
        c.a = 0.5f;
        rayOut.color = c;
    }
}
