// The engine's frame loop (not a Unity API): the start runs it in real time, tests step it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
        static readonly Queue<Action> mainThread = new Queue<Action>();

        /// <summary>Raised once a frame after LateUpdate: for what advances by itself (tweens).</summary>
        public static event Action Frame;

        internal static void Register(Behaviour b) { behaviours.Add(b); }

        internal static void DestroyLater(Object obj, float t) { destroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); }

        /// <summary>Queues work from another thread onto the next frame.</summary>
        public static void MainThread(Action action)
        {
            lock (mainThread) mainThread.Enqueue(action);
        }

        static void Call(string message, Func<Behaviour, bool> which)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.isActiveAndEnabled && which(b)) (b as MonoBehaviour)?.Message(message);
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (MonoBehaviour m in behaviours.OfType<MonoBehaviour>().ToArray())
            {
                foreach (Coroutine c in m.coroutines.ToArray())
                {
                    if (!c.done && c.AtEndOfFrame == endOfFrame && c.Ready) c.Advance();
                }
            }
        }

        /// <summary>Runs one frame of dt seconds: the head pose, Start, Update, coroutines, LateUpdate, end of frame, scene loads, destroys.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.NextFrame();
            ConsoleController.RunDueLines();
            while (true)
            {
                Action a;
                lock (mainThread)
                {
                    if (mainThread.Count == 0) break;
                    a = mainThread.Dequeue();
                }
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            VR.InputTracking.PoseEyeCameras();
            Call("Start", b => !b.started && (b.started = true));
            Call("Update", b => b.started);
            Resume(false);
            Call("LateUpdate", b => b.started);
            Frame?.Invoke();
            Resume(true);
            SceneManagement.SceneManager.LoadPending();
            foreach (var pair in destroys.Where(p => p.Key <= Time.time).ToArray())
            {
                destroys.Remove(pair);
                pair.Value.DestroyNow();
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>Runs frames in real time (about 60 a second) until Application.Quit.</summary>
        public static void Run()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            double last = 0;
            while (!Application.quitting)
            {
                double now = clock.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
                Thread.Sleep(16);
            }
        }

        /// <summary>Steps frames of dt seconds for the given time of the game.</summary>
        public static void Run(float seconds, float dt = 1f / 30)
        {
            for (float t = 0; t < seconds; t += dt)
            {
                Step(dt);
            }
        }
    }
}
