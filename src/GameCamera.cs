/*
 * Makes the camera follow upward only: each frame it rises to the target's height if the target is
 * above it and stays put when the target falls; x and z are kept.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    public GameObject FollowTarget;
    void Start()
    {
    }

    void Update()
    {
        if (FollowTarget != null)
        {
            if (transform.position.y < FollowTarget.transform.position.y)
            {
                var v3 = transform.position;
                v3.y = FollowTarget.transform.position.y;
                transform.position = v3;
            }
        }
    }
}
