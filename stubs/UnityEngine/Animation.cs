// Stand-in for Unity's legacy Animation and the Animator: plain holders of their clips and state; Play and Stop set it, nothing is animated (missing clips have length 0).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        internal float m_start;
        internal bool m_playing;

        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip == null ? 0f : clip.length; } }

        public float time
        {
            get { return m_playing ? (Time.time - m_start) * speed : 0f; }
            set { m_start = Time.time - (speed == 0f ? 0f : value / speed); }
        }

    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();

        AnimationClip m_clip;

        /// <summary>The default clip, which is also one of the animation's clips.</summary>
        public AnimationClip clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                if (value != null && this[value.name] == null) AddClip(value, value.name);
            }
        }

        public void AddClip(AnimationClip c, string newName)
        {
            m_states.RemoveAll(s => s.name == newName);
            m_states.Add(new AnimationState { clip = c, name = newName });
            if (m_clip == null) m_clip = c;
        }

        public AnimationState this[string name]
        {
            get { return m_states.Find(s => s.name == name); }
        }

        public IEnumerator GetEnumerator() { return m_states.GetEnumerator(); }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in m_states) o.m_playing = false;
            s.m_playing = true;
            s.m_start = Time.time;
            return true;
        }

        /// <summary>
        /// Ignores fadeLength and switches at once, whereas Unity blends over fadeLength seconds.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { Play(name); }

        /// <summary>
        /// Plays at once, whereas Unity waits for the playing clips to end first.
        /// </summary>
        public void CrossFadeQueued(string name, float fadeLength) { Play(name); }

        public void Rewind()
        {
            foreach (AnimationState s in m_states) s.m_start = Time.time;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_states) s.m_playing = false;
        }

        /// <summary>
        /// Empty here, whereas Unity applies the current pose to the object.
        /// </summary>
        public void Sample() { }
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();

        public void SetInteger(string name, int value) { m_ints[name] = value; }
        public int GetInteger(string name) { int v; return m_ints.TryGetValue(name, out v) ? v : 0; }
        /// <summary>
        /// These IK setters ignore their arguments, whereas Unity applies them in the IK pass.
        /// </summary>
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) { }
    }
}
