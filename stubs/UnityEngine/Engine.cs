// Plain stand-in for the Unity engine (no rendering, physics or sound output): the frame loop,
// coroutines, time and input, run by a host in Unity's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Object> doomed = new List<Object>();
        // Waits end within this much of their time, so float frame lengths don't add a frame.
        const double Slack = 1e-4;
        internal static double now;
        static int frame;

        /// <summary>Runs one frame of the given length, in Unity's order.</summary>
        public static void RunFrame(float deltaTime)
        {
            frame++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            Input.BeginFrame();

            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                if (!b.started && Live(b))
                {
                    b.started = true;
                    b.Call("Start");
                }
            // Unlike Unity, no LateUpdate pass follows; Unity calls LateUpdate on every live
            // script after Update and coroutines.
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                if (b.started && Live(b)) b.Call("Update");

            foreach (Coroutine c in routines.ToArray())
                if (!c.done && c.waitFor == null && frame >= c.resumeFrame && now + Slack >= c.resumeTime) Step(c);
            routines.RemoveAll(c => c.done);

            foreach (var call in invokes.Where(i => now + Slack >= i.due).ToArray())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed) call.owner.Call(call.method);
            }

            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>()) source.Advance(deltaTime);

            foreach (Object o in doomed.ToArray()) Kill(o);
            doomed.Clear();
            if (SceneManager.requested != null)
            {
                foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.kept).ToArray()) Kill(g);
                SceneManager.loadedScene = SceneManager.requested;
                SceneManager.requested = null;
            }
            Input.EndFrame();
        }

        /// <summary>Destroys every object and forgets all time, input, coroutines and scene loads.</summary>
        public static void Clear()
        {
            foreach (GameObject g in objects.ToArray()) Kill(g);
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            now = 0;
            frame = 0;
            Time.deltaTime = 0;
            Input.Clear();
            SceneManager.requested = SceneManager.loadedScene = null;
        }

        static bool Live(MonoBehaviour b) =>
            !b.destroyed && !b.pendingDestroy && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken)
            {
                b.awoken = true;
                b.Call("Awake");
            }
        }

        internal static void AwakeTree(GameObject g)
        {
            foreach (GameObject o in g.Tree().Where(o => o.activeInHierarchy).ToArray())
                foreach (Component c in o.components.ToArray()) Awaken(c);
        }

        internal static void Destroy(Object o)
        {
            doomed.Add(o);
            o.pendingDestroy = true;
            if (o is GameObject g)
                foreach (Component c in g.Tree().SelectMany(x => x.components)) c.pendingDestroy = true;
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            o.destroyed = true;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform) Kill(child.gameObject);
                g.transform.parent?.children.Remove(g.transform);
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            routines.Add(c);
            Step(c);
            return c;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, now + delay));

        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && i.method == method);

        // Runs a coroutine to its next yield; it stops for good once its owner is destroyed or inactive.
        static void Step(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext())
            {
                c.done = true;
                Coroutine waiter = c.waiter;
                if (waiter != null && waiter.waitFor == c)
                {
                    waiter.waitFor = null;
                    Step(waiter);
                }
                return;
            }
            c.resumeFrame = frame + 1;
            c.resumeTime = 0;
            if (c.routine.Current is WaitForSeconds wait) c.resumeTime = now + wait.seconds;
            else if (c.routine.Current is Coroutine inner && !inner.done)
            {
                c.waitFor = inner;
                inner.waiter = c;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Coroutine waitFor, waiter;
        internal int resumeFrame;
        internal double resumeTime;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.now;
    }

    public enum KeyCode { LeftShift }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<int> pressed = new HashSet<int>(), down = new HashSet<int>();

        /// <summary>
        /// An axis reads back exactly the value set; Unity's keyboard axes Horizontal and Vertical
        /// ramp toward it by the Input Manager's sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(button);

        /// <summary>For the host: the axis keeps this value until set again.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>For the host: the key stays held or released until set again.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key);
            else keys.Remove(key);
        }

        /// <summary>For the host: the button is down for the next frame only.</summary>
        public static void PressMouseButton(int button) => pressed.Add(button);

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame() => down.Clear();

        internal static void Clear()
        {
            axes.Clear();
            keys.Clear();
            pressed.Clear();
            down.Clear();
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        /// <summary>
        /// Setting lockState or visible only stores the value; Unity also locks or hides the system
        /// cursor.
        /// </summary>
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped; Unity's HeaderAttribute keeps it in a header field for the
        /// Inspector.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        /// <summary>
        /// Both line counts are dropped; Unity's TextAreaAttribute keeps them as minLines and
        /// maxLines.
        /// </summary>
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped; Unity's RangeAttribute keeps them to draw a slider in the
        /// Inspector.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }
}
