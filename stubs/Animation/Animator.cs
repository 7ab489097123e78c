// Stand-in for the Unity engine's animation (UnityEngine: Animator, RuntimeAnimatorController, AnimatorOverrideController, AnimationClip, AnimationEvent), written for this project's calls only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A method called by name on the animator's object when the clip's time passes time.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>A state: trigger null is the default state (looped); another plays once when triggered.</summary>
    public class AnimationClip : Object
    {
        public string trigger;
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public class RuntimeAnimatorController : Object
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }

    /// <summary>
    /// Plays its controller's clips on the scaled clock: the default clip loops while enabled;
    /// SetTrigger plays that trigger's clip once, then the default again. Each frame sends (SendMessage)
    /// the events whose time is in [clip time before, clip time after); a clip's end time counts when
    /// it ends. A default clip of no length sends its events once. Deactivation starts over.
    /// </summary>
    public class Animator : Behaviour
    {
        private RuntimeAnimatorController _controller;
        private AnimationClip _clip;
        private float _time;
        private bool _once;
        private int _plays;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return _controller; }
            set { _controller = value; _clip = null; }
        }

        /// <summary>Plays this trigger's clip once; a trigger with no clip does nothing.</summary>
        public void SetTrigger(string name) { Play(name); }

        private bool Play(string trigger)
        {
            AnimationClip clip = _controller == null ? null : _controller.clips.FirstOrDefault(c => c != null && c.trigger == trigger);
            if (clip == null) return false;
            _clip = clip;
            _time = 0f;
            _once = trigger != null;
            _plays++;
            return true;
        }

        private void OnDisable() { _clip = null; }

        private void Update()
        {
            if (_clip == null && !Play(null)) return;
            float delta = Time.deltaTime;
            for (int wraps = 0; wraps < 100; wraps++)
            {
                float end = _time + delta;
                if (end < _clip.length || (!_once && _clip.length <= 0f && _time > 0f))
                {
                    Send(end, false);
                    _time = end;
                    return;
                }
                if (!Send(_clip.length, true)) return;
                delta = end - _clip.length;
                if (_once) { _clip = null; if (!Play(null)) return; }
                else _time = _clip.length > 0f ? 0f : float.PositiveInfinity;
            }
        }

        // Sends the events from _time up to end; false when a handler changed the state (another
        // clip, disabled, destroyed), so the frame stops there.
        private bool Send(float end, bool includeEnd)
        {
            int plays = _plays;
            foreach (AnimationEvent e in _clip.events.Where(e => e != null).OrderBy(e => e.time).ToList())
            {
                if (e.time < _time || e.time > end || (e.time == end && !includeEnd)) continue;
                gameObject.SendMessage(e.functionName);
                if (this == null || plays != _plays || _clip == null || !isActiveAndEnabled) return false;
            }
            return true;
        }
    }
}
