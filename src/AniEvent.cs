using UnityEngine;
using System;

/// <summary>
/// Use to communicate with animator when animation is playing
/// </summary>
public class AniEvent : MonoBehaviour
{
    /// <summary>
    /// Each callback is cleared as it runs, so it must be set again, by itself or later, before
    /// the next animation event.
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
    		Action onAniEnd = OnAniEnd;
    		OnAniEnd = null;
    		onAniEnd();
    	}
    }

    public void aniBegin() 
    {
        if (OnAniBegin != null)
        {
            Action onAniBegin = OnAniBegin;
            OnAniBegin = null;
            onAniBegin();
        }
    }
}
