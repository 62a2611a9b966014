// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// the widgets keep what the game sets, and a button's onClick runs its listeners when pressed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        /// <summary>
        /// Counts every listener, including ones added by AddListener; Unity counts only the
        /// persistent listeners set in the editor.
        /// </summary>
        public int GetPersistentEventCount()
        {
            return calls.Count;
        }

        public string GetPersistentMethodName(int index)
        {
            return calls[index].Method.Name;
        }

        /// <summary>
        /// Clears every listener here, whereas Unity's RemoveAllListeners removes only those added
        /// from script and keeps persistent ones.
        /// </summary>
        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        /// <summary>
        /// A copy for Instantiate: a listener on an object of the copied tree calls the copy.
        /// </summary>
        internal UnityEventBase CloneFor(IDictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.calls = new List<Delegate>();
            foreach (Delegate d in calls)
            {
                Object target = d.Target as Object;
                Object mapped;
                if (target != null && map.TryGetValue(target, out mapped))
                {
                    copy.calls.Add(Delegate.CreateDelegate(d.GetType(), mapped, d.Method));
                }
                else
                {
                    copy.calls.Add(d);
                }
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            calls.Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in calls.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}
