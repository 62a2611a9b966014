/*
 * Ties event subscriptions to a component's lifetime: RegisterEvent subscribes through
 * EventManager.instance and records the pair, and OnDestroy unsubscribes each recorded pair.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace EasyMessageSystem
{
    public class MessageSystemBehaviour : MonoBehaviour
    {
        Dictionary<string, Action<EventMessage>> events = new Dictionary<string, Action<EventMessage>>();
        public void RegisterEvent(string eventName, Action<EventMessage> action)
        {
            EventManager.instance.register(eventName, action);
            // Dictionary.Add throws on a repeated key, so each event name can be recorded once per
            // component.
            events.Add(eventName, action);
        }

        void OnDestroy()
        {
            foreach (var eventName in events.Keys)
            {
                EventManager.instance.unregister(eventName, events[eventName]);
            }
        }
    }
}
