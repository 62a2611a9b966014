/*
 * Plays press feedback on a UI element by firing the PointerDown and PointerUp triggers on the
 * referenced Animator when a pointer presses and releases it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameMenuItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Animator AnimatorRef;
    public void OnPointerDown(PointerEventData eventData)
    {
        AnimatorRef.SetTrigger("PointerDown");
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        AnimatorRef.SetTrigger("PointerUp");
    }
}
