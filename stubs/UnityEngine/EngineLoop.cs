// Engine stand-in: the frame loop (stand-in only: the Player and the tests call EngineLoop, the scripts never do), coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Step passes this fixed length to Time.Advance on every frame, unlike Unity, where the
        /// length of a frame follows real time and only the physics step is fixed.
        /// </summary>
        public const float FrameTime = 0.02f;
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(float time, Action action)> scheduled = new List<(float, Action)>();
        static readonly List<InvokeJob> invokes = new List<InvokeJob>();
        static readonly List<Action> mainThreadQueue = new List<Action>();

        // Exceptions thrown by the scripts' messages and coroutines, logged as the engine does; tests read them.
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }

        class InvokeJob { public MonoBehaviour target; public string method; public float time, repeat; }

        internal static void Register(MonoBehaviour mb) { behaviours.Add(mb); }
        internal static void Unregister(MonoBehaviour mb) { behaviours.Remove(mb); }
        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        internal static void Schedule(float time, Action action) { scheduled.Add((time, action)); }
        internal static void Post(Action action) { lock (mainThreadQueue) mainThreadQueue.Add(action); }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeJob { target = mb, method = method, time = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour mb, string method) { invokes.RemoveAll(j => j.target == (object)mb && (method == null || j.method == method)); }
        internal static bool IsInvoking(MonoBehaviour mb, string method) { return invokes.Any(j => j.target == (object)mb && (method == null || j.method == method)); }

        // Runs one frame: Start for new behaviours, FixedUpdate, Update, coroutines, Invoke, LateUpdate, end of frame, destruction.
        public static void Step()
        {
            Time.Advance(FrameTime);
            RunPosted();
            SceneManagement.SceneManager.LoadPending();
            foreach (var mb in Live()) if (!mb.started && !Doomed(mb)) { mb.started = true; Messages.Send(mb, "Start", null, false); }
            // FixedUpdate is sent exactly once per frame, just before Update. Unity instead runs
            // it zero, one or several times a frame on its own fixed timestep.
            foreach (var mb in Live()) if (mb.started) Messages.Send(mb, "FixedUpdate", null, false);
            foreach (var mb in Live()) if (mb.started) Messages.Send(mb, "Update", null, false);
            foreach (var mb in behaviours.ToArray()) foreach (var co in mb.coroutines.ToArray()) co.Resume(false);
            foreach (var s in scheduled.Where(s => s.time <= Time.time).ToArray()) { scheduled.Remove(s); Run(s.action); }
            foreach (var job in invokes.Where(j => j.time <= Time.time).ToArray())
            {
                if (job.repeat > 0f) job.time += job.repeat; else invokes.Remove(job);
                if (job.target) Messages.Send(job.target, job.method, null, false);
            }
            foreach (var mb in Live()) if (mb.started) Messages.Send(mb, "LateUpdate", null, false);
            foreach (var mb in behaviours.ToArray()) foreach (var co in mb.coroutines.ToArray()) co.Resume(true);
            foreach (var o in destroyQueue.ToArray()) { destroyQueue.Remove(o); o.DestroyNow(); }
        }

        static void RunPosted()
        {
            Action[] now;
            lock (mainThreadQueue) { now = mainThreadQueue.ToArray(); mainThreadQueue.Clear(); }
            foreach (var a in now) Run(a);
        }
        static void Run(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // A behaviour destroyed before its first frame (in its Awake, say) is never started, as in the engine.
        static bool Doomed(MonoBehaviour mb)
        {
            if (destroyQueue.Contains(mb)) return true;
            for (var t = mb.transform; t != null; t = t.parent) if (destroyQueue.Contains(t.gameObject)) return true;
            return false;
        }

        // A message the engine sends to every running script (OnLevelWasLoaded, OnApplicationQuit...).
        public static void SendToAll(string message, object arg = null)
        {
            foreach (var mb in Live()) Messages.Send(mb, message, arg, arg != null);
        }

        static IEnumerable<MonoBehaviour> Live() { return behaviours.ToArray().Where(mb => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy); }

        public static void Run(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Step(); }

        // Runs frames until the condition holds, at most maxFrames; says whether it came to hold. While a web request is on
        // the wire, frames come at their real pace (so a request's time-out is counted as in the engine); else now and
        // then a short wait lets other threads work.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++)
            {
                if (condition()) return true;
                Step();
                if (Networking.WebRequests.Busy > 0) System.Threading.Thread.Sleep((int)(FrameTime * 1000)); else if (i % 50 == 49) System.Threading.Thread.Sleep(5);
            }
            return condition();
        }

        // Puts the scene back as at a new start: every object destroyed, the clock at zero (tests start each job from here).
        public static void Reset()
        {
            // Objects an OnDestroy makes while everything goes (a singleton called up again) go too.
            for (int pass = 0; pass < 3 && GameObject.all.Count > 0; pass++)
                foreach (var go in GameObject.all.ToArray()) go.DestroyNow();
            GameObject.all.Clear();
            behaviours.Clear(); destroyQueue.Clear(); scheduled.Clear(); invokes.Clear(); Errors.Clear();
            lock (mainThreadQueue) mainThreadQueue.Clear();
            QuitRequested = false;
            Time.Reset();
            SceneManagement.SceneManager.ResetScenes();
            Resources.Reset();
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;
        internal int frame;
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : progressValue; } }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Here priority is a plain stored property. In Unity it orders pending asynchronous loads.
        /// </summary>
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Finish() { done = true; progressValue = 1f; completed?.Invoke(this); }
    }

    // A running coroutine: steps its IEnumerator (and nested ones) once a frame, waiting on what it yields.
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float waitUntil;
        internal bool done;
        internal string methodName;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }
        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal void Resume(bool endOfFrame)
        {
            if (done) return;
            if (waitingOn is WaitForEndOfFrame != endOfFrame || lastFrame == Time.frameCount && !(waitingOn is WaitForEndOfFrame)) return;
            if (!Ready()) return;
            Advance();
        }

        bool Ready()
        {
            switch (waitingOn)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= waitUntil;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                // Any other yielded value, WaitForFixedUpdate included, counts as ready, so the
                // coroutine goes on at a later frame's resume after Update. Unity resumes after
                // WaitForFixedUpdate only once the next physics step has run.
                default: return true;
            }
        }

        int lastFrame = -1;
        internal void Advance()
        {
            waitingOn = null;
            lastFrame = Time.frameCount;
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                if (y is CustomYieldInstruction cy && !cy.keepWaiting) { waitingOn = null; return; }
                waitingOn = y;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
            if (!done) Stop();
        }
    }
}
