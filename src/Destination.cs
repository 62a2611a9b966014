/*
 * Broadcasts ArriveDes when a ball-tagged collider enters this trigger; other objects are ignored.
 */
using UnityEngine;

public class Destination : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals(MessageSystemEvents.Tag.Ball))
        {
            EasyMessageSystem.EventManager.instance.notify(MessageSystemEvents.Map.ArriveDes);
        }
        
    }
}
