using UnityEngine;
using System;

/// <summary>
/// Use to communicate with animator when animation is playing
/// </summary>
public class AniEvent : MonoBehaviour
{
    /// <summary>
    /// Each callback runs once and is then cleared, so it must be set again before the next
    /// animation event.
    /// </summary>
    public Action OnAniBegin;
    public Action OnAniEnd;

    /// <summary>
    /// Called by animation events on the Animator's clip.
    /// </summary>
    public void aniEnd()
    {
    	if (OnAniEnd != null)
    	{
    		OnAniEnd();
    		OnAniEnd = null;
    	}
    }

    public void aniBegin() 
    {
        if (OnAniBegin != null)
        {
            OnAniBegin();
            OnAniBegin = null;
        }
    }
}
