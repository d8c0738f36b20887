// Stand-in for Unity's yield instructions and coroutines, driven by Engine's frame loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSecondsRealtime(float time) { m_seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal object m_wait;
        internal float m_until;
        internal int m_frame;
    }

    /// <summary>Advances over a few frames to isDone; a scene load happens when it completes.</summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unlike Unity's AsyncOperation, this stub has no allowSceneActivation, priority or
        /// completed event; a game script can only poll isDone and progress.
        /// </summary>
        internal string m_scene;
        internal int m_frames;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
