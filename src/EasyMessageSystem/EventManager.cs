/*
 * Keeps one static table from event name to a multicast Action<EventMessage>: register adds a
 * handler, unregister removes it, and notify calls every handler stored under a name with an
 * optional message. The table is static, so all EventManager instances share it. EventMessage
 * carries one object payload that getParam<T> casts back, giving default(T) when the payload is
 * null.
 */
using System;
using System.Collections.Generic;

namespace EasyMessageSystem
{
    public class EventManager
    {
        public static EventManager instance = new EventManager();
        static Dictionary<string, Action<EventMessage>> eventListeners = new Dictionary<string, Action<EventMessage>>();

        public void register(string eventName, Action<EventMessage> action)
        {
            if (!eventListeners.ContainsKey(eventName))
            {
                eventListeners.Add(eventName, action);
            }
            else
            {
                // Removing before adding keeps a handler from being subscribed twice under one
                // name; removing a handler that isn't there leaves the delegate unchanged.
                eventListeners[eventName] -= action;
                eventListeners[eventName] += action;
            }
        }

        public void unregister(string eventName, Action<EventMessage> action)
        {
            if (eventListeners.ContainsKey(eventName))
            {
                eventListeners[eventName] -= action;
            }
        }

        public void notify(string eventName, EventMessage msg = null)
        {
            if (eventListeners.ContainsKey(eventName))
            {
                var action = eventListeners[eventName];
                // Unregistering every handler leaves the key in place with a null delegate, so the
                // null check is needed.
                if (action != null)
                {
                    action(msg);
                }
            }

        }
    }

    public sealed class EventMessage
    {
        public object param;

        public EventMessage() { }

        public EventMessage(object p)
        {
            this.param = p;
        }

        public T getParam<T>()
        {
            if (param == null)
            {
                return default(T);
            }
            return (T)param;
        }
    }
}
