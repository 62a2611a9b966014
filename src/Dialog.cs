/*
 * Shows or hides the attached object through the Animator's "Show" and "Hide" triggers; hiding
 * also gives AniEvent.OnAniBegin a callback that deactivates the object.
 */
using UnityEngine;

public class Dialog : MonoBehaviour
{
    public void setDialogVisiable(bool visiable)
    {
        Animator ani = this.GetComponent<Animator>();
        AniEvent AniEvent = this.GetComponent<AniEvent>();
        if (visiable)
        {
            this.gameObject.SetActive(true);
            ani.SetTrigger("Show");
        }
        else
        {
            ani.SetTrigger("Hide");
            AniEvent.OnAniBegin = () => { this.gameObject.SetActive(false); };
        }
    }
}
