// Stand-in for the Unity engine's legacy Animation and the Animator. No pose is computed: a clip or
// state plays for its length, then stops (or loops), and the animation event its view names runs
// at its end on the object's scripts, with the clip's name as the argument. The objects of the view a
// clip names are active while it plays, and those it ends on stay active after it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        /// <summary>The method an animation event calls at the clip's end, if any.</summary>
        internal string endEvent;
        /// <summary>The view's objects the clip shows; those ending in '!' it ends on.</summary>
        internal string[] shows;

        /// <summary>Reads "name:length[:loop][>event][+object[!] ...]" as a view writes a clip.</summary>
        internal static AnimationClip Parse(string text)
        {
            string[] o = text.Split('+');
            string[] e = o[0].Split('>');
            string[] p = e[0].Split(':');
            return new AnimationClip
            {
                name = p[0],
                length = p.Length > 1 ? float.Parse(p[1], CultureInfo.InvariantCulture) : 1f,
                wrapMode = p.Contains("loop") ? WrapMode.Loop : WrapMode.Once,
                endEvent = e.Length > 1 ? e[1] : null,
                shows = o.Skip(1).ToArray()
            };
        }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get { return clip.name; } }
        public float length { get { return clip.length; } }
        public float speed = 1f;
        public float time;
        public bool enabled;
        public float normalizedTime { get { return clip.length > 0 ? time / clip.length : 1f; } set { time = value * clip.length; } }

        /// <summary>Moves the state on; true when it reached its end this step.</summary>
        internal bool Advance(float deltaTime)
        {
            time += deltaTime * speed;
            if (speed >= 0 ? time < clip.length : time > 0f) return false;
            if (clip.wrapMode == WrapMode.Loop) time = speed >= 0 ? 0f : clip.length;
            else enabled = false;
            return true;
        }
    }

    public class Animation : Behaviour, IEnumerable, IAnimated
    {
        public AnimationClip clip;
        [NonSerialized] Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        /// <summary>The clips, as a view writes them: "name:length[:loop][>event][+object[!] ...] ...".</summary>
        public string clips
        {
            set
            {
                m_states.Clear();
                foreach (string text in value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) AddClip(AnimationClip.Parse(text));
                clip = m_states.Values.First().clip;
            }
        }

        public void AddClip(AnimationClip clip) { m_states[clip.name] = new AnimationState { clip = clip }; }

        public AnimationState this[string name] { get { AnimationState s; return m_states.TryGetValue(name, out s) ? s : null; } }

        public bool isPlaying { get { return m_states.Values.Any(s => s.enabled); } }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (AnimationState s in m_states.Values) if (s != state) s.enabled = false;
            if (!state.enabled) state.time = state.speed < 0 ? state.length : 0f;
            state.enabled = true;
            Show(state.clip, true);
            return true;
        }

        /// <summary>Sets the objects the clip names active: all while it plays, after it those it ends on.</summary>
        void Show(AnimationClip clip, bool playing)
        {
            if (clip.shows.Length == 0) return;
            Transform[] view = transform.root.GetComponentsInChildren<Transform>(true);
            foreach (string name in clip.shows)
                view.First(t => t.name == name.TrimEnd('!')).gameObject.SetActive(playing || name.EndsWith("!"));
        }

        public void Stop() { foreach (AnimationState s in m_states.Values) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (AnimationState s in m_states.Values) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }

        public IEnumerator GetEnumerator() { return m_states.Values.ToList().GetEnumerator(); }

        internal override void OnCloned(Component original)
        {
            m_states = new Dictionary<string, AnimationState>();
            foreach (AnimationState s in ((Animation)original).m_states.Values) AddClip(s.clip);
        }

        void IAnimated.Advance(float deltaTime)
        {
            if (!enabled) return;
            foreach (AnimationState s in m_states.Values.Where(s => s.enabled).ToArray())
                if (s.Advance(deltaTime))
                {
                    if (!s.enabled) Show(s.clip, false);
                    if (s.clip.endEvent != null) Engine.SendToObject(gameObject, s.clip.endEvent, s.name);
                }
        }
    }

    public class Animator : Behaviour, IAnimated
    {
        public float speed = 1f;
        [NonSerialized] Dictionary<string, AnimationClip> m_clips = new Dictionary<string, AnimationClip>();
        [NonSerialized] AnimationState m_current;

        /// <summary>The states, as a view writes them: "name:length[:loop][>event] ...".</summary>
        public string states
        {
            set
            {
                m_clips = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(AnimationClip.Parse).ToDictionary(c => c.name);
            }
        }

        public void Play(string stateName)
        {
            AnimationClip clip;
            if (!m_clips.TryGetValue(stateName, out clip)) { Debug.LogWarning("Animator.Play: state " + stateName + " could not be found"); return; }
            if (m_current != null && m_current.enabled && m_current.clip == clip) return;
            m_current = new AnimationState { clip = clip, enabled = true };
        }

        public void SetBool(string name, bool value) { }

        internal override void OnCloned(Component original) { m_clips = ((Animator)original).m_clips; }

        void IAnimated.Advance(float deltaTime)
        {
            if (!enabled || m_current == null || !m_current.enabled) return;
            AnimationState state = m_current;
            if (state.Advance(deltaTime * speed) && state.clip.endEvent != null) Engine.SendToObject(gameObject, state.clip.endEvent, state.name);
        }
    }
}
