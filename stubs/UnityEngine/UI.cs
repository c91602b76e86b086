// Stand-in for the UI of the Unity engine (UnityEngine.UI, UnityEngine.Events): images, buttons with
// persistent calls, the scroll rect and the canvas scaler. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>A call saved with the scene: a target object, a method name and an optional argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    public class UnityEvent
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>Adds a call as the editor saves it in a scene; Instantiate points its target at the copy.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        /// <summary>Runs each persistent call in order on its target, which may be an object or one of its components.</summary>
        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToList())
            {
                if (call.target == null)
                    continue;
                MethodInfo method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == (call.argument == null ? 0 : 1));
                if (method == null)
                    throw new MissingMethodException(call.target.GetType().Name, call.methodName);
                try
                {
                    method.Invoke(call.target, call.argument == null ? null : new[] { call.argument });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;

        /// <summary>Kept between 0 and 1, as Unity keeps it.</summary>
        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour
    {
        public bool horizontal = true;
        public bool vertical = true;
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }
}
