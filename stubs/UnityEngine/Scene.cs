// Stand-in for the Unity engine (not Unity): the scene and its frame loop. Scene.RunFrame and
// Scene.Clear are the stand-in's own way (no script calls them) for a host to run one frame of
// every live object at a given time step and to empty the scene between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Scene
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly HashSet<Behaviour> awakened = new HashSet<Behaviour>();
        private static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
        private static readonly List<KeyValuePair<float, Object>> pendingDestroy = new List<KeyValuePair<float, Object>>();
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Hooks that the stand-in's own parts (physics, audio) run each frame before Update.</summary>
        public static event Action BeforeUpdate;

        /// <summary>Runs one frame of every live object, deltaTime seconds after the last one.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;

            foreach (Behaviour b in LiveBehaviours())
            {
                if (!started.Contains(b) && b.isActiveAndEnabled)
                {
                    started.Add(b);
                    Call(b, "Start");
                }
            }
            Physics.CheckTriggers();
            if (BeforeUpdate != null)
                BeforeUpdate();
            foreach (Behaviour b in LiveBehaviours())
            {
                if (b.isActiveAndEnabled && started.Contains(b))
                    Call(b, "Update");
            }
            foreach (MonoBehaviour m in LiveBehaviours().OfType<MonoBehaviour>())
            {
                RunInvokes(m);
                foreach (Coroutine c in m.coroutines.ToArray())
                {
                    if (c.Waiting is WaitForEndOfFrame == false)
                        c.Resume();
                }
            }
            foreach (Behaviour b in LiveBehaviours())
            {
                if (b.isActiveAndEnabled && started.Contains(b))
                    Call(b, "LateUpdate");
            }
            // The frame's key events, then Repaint, its last OnGUI event.
            List<Event> events = Input.TakeEvents();
            events.Add(new Event { type = EventType.Repaint });
            foreach (Event e in events)
            {
                Event.current = e;
                foreach (Behaviour b in LiveBehaviours())
                {
                    if (b.isActiveAndEnabled && started.Contains(b))
                        Call(b, "OnGUI");
                }
            }
            Event.current = null;
            foreach (MonoBehaviour m in LiveBehaviours().OfType<MonoBehaviour>())
            {
                foreach (Coroutine c in m.coroutines.ToArray())
                {
                    if (c.Waiting is WaitForEndOfFrame)
                        c.Resume();
                }
            }
            foreach (KeyValuePair<float, Object> due in pendingDestroy.ToArray())
            {
                if (due.Key <= Time.time + 1e-5f)
                {
                    pendingDestroy.Remove(due);
                    DestroyNow(due.Value);
                }
            }
            Input.EndFrame();
        }

        /// <summary>Destroys every object and resets time, input and screen, for a new scene.</summary>
        public static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                    DestroyNow(go);
            }
            objects.Clear();
            awakened.Clear();
            started.Clear();
            pendingDestroy.Clear();
            BeforeUpdate = null;
            Physics.Reset();
            Time.Reset();
            Input.Reset();
            Screen.width = 1920;
            Screen.height = 1080;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled))
                        yield return c;
                }
            }
        }

        internal static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> live = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is Behaviour b && !b.destroyed)
                        live.Add(b);
                }
            }
            return live;
        }

        internal static List<Behaviour> ActiveBehavioursUnder(GameObject go)
        {
            List<Behaviour> found = new List<Behaviour>();
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true))
            {
                if (b.isActiveAndEnabled)
                    found.Add(b);
            }
            return found;
        }

        internal static void Added(Component c)
        {
            if (c is Behaviour b && b.gameObject.activeInHierarchy)
            {
                awakened.Add(b);
                Call(b, "Awake");
                if (b.isActiveAndEnabled)
                    Call(b, "OnEnable");
            }
        }

        internal static void Activated(Behaviour b)
        {
            if (!awakened.Contains(b))
            {
                awakened.Add(b);
                Call(b, "Awake");
            }
            if (b.isActiveAndEnabled)
                Call(b, "OnEnable");
        }

        internal static void Deactivated(Behaviour b)
        {
            if (b is MonoBehaviour m && !b.gameObject.activeInHierarchy)
                m.StopAllCoroutines();
            Call(b, "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float when)
        {
            pendingDestroy.Add(new KeyValuePair<float, Object>(when, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.isActiveAndEnabled)
                    Call(b, "OnDisable");
                if (awakened.Contains(b))
                    Call(b, "OnDestroy");
                if (b is MonoBehaviour m)
                    m.StopAllCoroutines();
                awakened.Remove(b);
                started.Remove(b);
            }
            c.destroyed = true;
        }

        private static void RunInvokes(MonoBehaviour m)
        {
            foreach (KeyValuePair<float, string> due in m.invokes.ToArray())
            {
                if (due.Key > Time.time + 1e-5f || m.destroyed)
                    continue;
                m.invokes.Remove(due);
                Call(m, due.Value);
            }
        }

        internal static void Call(Component target, string method)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, Members | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    object result = m.Invoke(target, null);
                    if (result is IEnumerator routine && target is MonoBehaviour mb)
                        mb.StartCoroutine(routine);
                    return;
                }
            }
        }

        /// <summary>Sends a message with one argument (OnTriggerEnter and the like) to every script of the object, enabled or not.</summary>
        internal static void Send(GameObject go, string method, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour) || c.destroyed)
                    continue;
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethod(method, Members | BindingFlags.DeclaredOnly);
                    if (m != null)
                    {
                        m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { argument });
                        break;
                    }
                }
            }
        }
    }

    /// <summary>A running coroutine; it steps its routine as the frame loop reaches what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal bool Done;
        private int yieldFrame;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
            owner.coroutines.Remove(this);
        }

        internal void Resume()
        {
            if (Done || (Waiting == null && Time.frameCount <= yieldFrame))
                return;
            if (Waiting is WaitForSecondsRealtime real && Time.realtimeSinceStartup < real.Until)
                return;
            if (Waiting is Coroutine inner && !inner.Done)
                return;
            Step();
        }

        internal void Step()
        {
            while (stack.Count > 0 && !Done)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (current is WaitForSecondsRealtime real)
                    real.Until = Time.realtimeSinceStartup + real.Seconds;
                Waiting = current;
                yieldFrame = Time.frameCount;
                return;
            }
            Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSecondsRealtime(float time) { Seconds = time; }
    }
}
