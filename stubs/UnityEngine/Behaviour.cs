// Stand-in for UnityEngine (headless): Behaviour, MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Setting enabled calls Engine.Sync only when the value changes and a GameObject is attached,
    /// and isActiveAndEnabled reports the flag the engine keeps. Coroutines run through
    /// Engine.Start and stop when their done flag is set.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool en = true, awoken, onEnabled;
        public bool enabled
        {
            get => en;
            set { if (en == value) return; en = value; if (go != null) Engine.Sync(this); }
        }
        public bool isActiveAndEnabled => onEnabled;
        internal virtual void Disabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Engine.Output("error Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.mb == this) c.done = true; }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator it;
        internal MonoBehaviour mb;
        internal object wait;
        internal Coroutine waiter;
        internal int frame;
        internal double until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : YieldInstruction, IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
}
