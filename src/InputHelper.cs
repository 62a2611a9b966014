using System;
using UnityEngine;

/// <summary>
/// Polled once a frame through touchInput: the first pointer pressed this frame calls onTouchDown,
/// and released this frame calls onTouchUp, each with the pointer's screen position. An unset
/// callback is skipped.
/// </summary>
public class InputHelper
{
    public Action<Vector3> onTouchDown;
    public Action<Vector3> onTouchUp;

    public void touchInput()
    {
        if (Input.GetMouseButtonDown(0) && onTouchDown != null)
        {
            onTouchDown(Input.mousePosition);
        }

        if (Input.GetMouseButtonUp(0) && onTouchUp != null)
        {
            onTouchUp(Input.mousePosition);
        }
    }
}
