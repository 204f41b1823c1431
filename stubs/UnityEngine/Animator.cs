// Stand-in for Mecanim: an Animator plays the clip that its controller gives a trigger, and each
// AnimationEvent of the clip calls its function, with its string, on the GameObject's
// components when the clip's time passes it, as Unity does. Triggers on an inactive animator are
// dropped. Clip tables are art: the host and tests give the ones a flow waits on.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName;
        public string stringParameter;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool loop;
        private readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();

        public AnimationEvent[] events
        {
            get { return clipEvents.ToArray(); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            clipEvents.Add(evt);
            clipEvents.Sort((a, b) => a.time.CompareTo(b.time));
        }
    }

    public class RuntimeAnimatorController : Object
    {
        private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        /// <summary>
        /// The clip that the trigger starts; the clip of the empty trigger is the entry state,
        /// played whenever the animator is enabled.
        /// </summary>
        public void AddClip(string trigger, AnimationClip clip)
        {
            clips[trigger] = clip;
        }

        internal AnimationClip ClipFor(string trigger)
        {
            AnimationClip clip;
            clips.TryGetValue(trigger, out clip);
            return clip;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private AnimationClip playing;
        private float clipTime;
        private int nextEvent;

        public void SetTrigger(string name)
        {
            if (isActiveAndEnabled && runtimeAnimatorController != null)
            {
                Play(runtimeAnimatorController.ClipFor(name));
            }
        }

        private void Play(AnimationClip clip)
        {
            if (clip != null)
            {
                playing = clip;
                clipTime = 0f;
                nextEvent = 0;
            }
        }

        private void OnEnable()
        {
            if (runtimeAnimatorController != null)
            {
                Play(runtimeAnimatorController.ClipFor(string.Empty));
            }
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        private void Update()
        {
            if (playing == null)
            {
                return;
            }
            AnimationClip clip = playing;
            clipTime += Time.deltaTime;
            AnimationEvent[] clipEvents = clip.events;
            while (nextEvent < clipEvents.Length && clipEvents[nextEvent].time <= clipTime && playing == clip)
            {
                AnimationEvent evt = clipEvents[nextEvent++];
                gameObject.SendMessage(evt.functionName, evt.stringParameter);
            }
            if (playing == clip && clipTime >= clip.length)
            {
                if (clip.loop && clip.length > 0f)
                {
                    clipTime -= clip.length;
                    nextEvent = 0;
                }
                else
                {
                    playing = null;
                }
            }
        }

        private void OnDisable()
        {
            playing = null;
        }
    }
}
