// A stand-in of the Unity engine: MonoBehaviour with coroutines, Invoke and the yield types that
// the scripts use. The engine loop that drives them is in StandIn/Host.cs.
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, startQueued;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Reflect.Method(GetType(), methodName, 0).Invoke(this, null));
        }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.Root == routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.Method == methodName); }
        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Invokes.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Root;
        internal string Method;
        internal readonly System.Collections.Generic.Stack<IEnumerator> Stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object Waiting;
        internal float ResumeAt;
        internal int YieldFrame;
        internal bool Done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool done;
        public bool isDone { get { return done; } }
        public float progress { get { return progressValue; } }
        public bool allowSceneActivation { get; set; } = true;
    }
}
