// Stand-in for the animation system of the Unity engine (UnityEngine): an Animator plays the clips
// of its controller one at a time, calls their events on its object's scripts, and moves the
// transform's scale along a clip's curves. No blending, no state machine beyond the clip names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal,
        AnimatePhysics,
        UnscaledTime,
    }

    public struct AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>A straight line between two keys; before the first and after the last it holds.</summary>
    public class AnimationCurve
    {
        float timeStart, valueStart, timeEnd, valueEnd;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
        }

        public float Evaluate(float time)
        {
            if (timeEnd <= timeStart)
                return valueEnd;
            return Mathf.Lerp(valueStart, valueEnd, (time - timeStart) / (timeEnd - timeStart));
        }
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
        internal readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();

        public static AnimationClip Create(string name, float length, params AnimationEvent[] events)
        {
            return new AnimationClip { name = name, length = length, events = events };
        }

        /// <summary>Animates the transform's scale: m_LocalScale.x, .y or .z of the object itself.</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) => curves[propertyName] = curve;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];

        public static RuntimeAnimatorController Create(string name, params AnimationClip[] clips)
        {
            return new RuntimeAnimatorController { name = name, animationClips = clips };
        }
    }

    public struct AnimatorStateInfo
    {
        internal string clipName;

        public bool IsName(string name) => clipName == name;
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        public AnimatorUpdateMode updateMode;
        [NonSerialized] AnimationClip current;
        [NonSerialized] float clipTime;
        [NonSerialized] int nextEvent;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                controller = value;
                if (gameObject.activeInHierarchy)
                    PlayClip(controller?.animationClips.FirstOrDefault());
            }
        }

        /// <summary>The first clip plays whenever the object becomes active.</summary>
        internal override void OnEngineEnable() => PlayClip(controller?.animationClips.FirstOrDefault());

        /// <summary>Starts the named clip from its beginning; a name the controller lacks is ignored.</summary>
        public void Play(string stateName)
        {
            AnimationClip clip = controller?.animationClips.FirstOrDefault(c => c.name == stateName);
            if (clip != null && gameObject.activeInHierarchy)
                PlayClip(clip);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { clipName = current?.name };
        }

        void PlayClip(AnimationClip clip)
        {
            current = clip;
            clipTime = 0;
            nextEvent = 0;
            Sample();
        }

        /// <summary>Moves the clip on by the frame's scaled or unscaled time and fires the events it passes, each once a play.</summary>
        internal void Advance()
        {
            if (current == null)
                return;
            AnimationClip playing = current;
            clipTime = Math.Min(clipTime + (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime), playing.length);
            Sample();
            var due = playing.events.OrderBy(e => e.time).Skip(nextEvent).Where(e => e.time <= clipTime + 1e-5f).ToList();
            nextEvent += due.Count;
            foreach (AnimationEvent evt in due)
            {
                foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToList())
                    PlayerLoop.Call(script, evt.functionName);
                if (current != playing || !gameObject.activeInHierarchy)
                    return;
            }
        }

        void Sample()
        {
            if (current == null || current.curves.Count == 0)
                return;
            Vector3 scale = transform.localScale;
            if (current.curves.TryGetValue("m_LocalScale.x", out AnimationCurve x))
                scale.x = x.Evaluate(clipTime);
            if (current.curves.TryGetValue("m_LocalScale.y", out AnimationCurve y))
                scale.y = y.Evaluate(clipTime);
            if (current.curves.TryGetValue("m_LocalScale.z", out AnimationCurve z))
                scale.z = z.Evaluate(clipTime);
            transform.localScale = scale;
        }
    }
}
