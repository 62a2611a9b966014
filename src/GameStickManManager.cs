/*
 * Drives the stick man's throw. PrepareThrowAni freezes the ball as a static body that follows the
 * right hand each frame with its trail hidden, and PlayThrowAni starts the Throw animation. The
 * animation's OnThrowBall event then launches the ball, and one second later
 * StickMan.OnThrowAniFinish lets play resume.
 */
using UnityEngine;
using EasyMessageSystem;

public class GameStickManManager : MessageSystemBehaviour
{
    public Animator StickManAnic;
    public Transform StickManRightHand;
    public Ball BallRef;
    public Animator StickManOnWinAnic;

    private bool IsBallInHand = false;

    void Awake ()
    {
        RegisterEvent ("StickMan.PlayThrowAni", PlayThrowAni);
        RegisterEvent ("StickMan.PrepareThrowAni", PrepareThrowAni);
        RegisterEvent ("StickManAniEvent.OnThrowBall", OnThrowBall);

    }

    void Start ()
    {
        StickManOnWinAnic.SetTrigger ("Dance2");
    }

    void Update ()
    {
        if (IsBallInHand)
        {
            BallRef.Trail.gameObject.SetActive (false);
            BallRef.transform.position = StickManRightHand.position;
        }
    }

    void PlayThrowAni (EventMessage msg)
    {
        StickManAnic.Play ("Throw");
    }

    void PrepareThrowAni (EventMessage msg)
    {
        BallRef.BallRigidbody.bodyType = RigidbodyType2D.Static;
        IsBallInHand = true;
    }

    void OnThrowBall (EventMessage msg)
    {
        IsBallInHand = false;
        BallRef.BallRigidbody.bodyType = RigidbodyType2D.Dynamic;
        // Rotating up by -30 degrees about z tilts the throw 30 degrees to the right, giving
        // direction (0.5, 0.866); a force of 700 and a clockwise spin are then applied.
        Vector2 throwDirection = Quaternion.Euler (new Vector3 (0, 0, -30)) * Vector2.up;
        BallRef.BallRigidbody.AddForce (throwDirection * 700);
        BallRef.BallRigidbody.angularVelocity = -1000;
        BallRef.Trail.gameObject.SetActive (true);

        StartCoroutine (CoroutineHelper.CoroutineDelay (1.0f, () =>
        {
            OnThrowAniEnd ();
        }));
    }

    void OnThrowAniEnd ()
    {
        EventManager.instance.notify ("StickMan.OnThrowAniFinish");
    }

}
