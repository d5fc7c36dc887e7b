// Stand-in for the Unity engine's player loop: the scene's objects, the messages (Awake,
// OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit),
// coroutines and deferred Destroy. Engine.Frame() runs one frame; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static List<GameObject> _objects = new List<GameObject>();
        private static List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static bool _inFrame;
        private static bool _quitSent;

        /// <summary>Destroys every object of the scene and forgets the coroutines, for a new scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToList())
                if (go.transform.parent == null)
                    DestroyNow(go);
            _objects = new List<GameObject>();
            _coroutines = new List<Coroutine>();
            _toDestroy.Clear();
            Application.isQuitting = false;
            _quitSent = false;
            Time.frameCount = 0;
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return _objects.Where(o => !o.destroyed).ToList();
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> all = new List<GameObject> { root };
            for (int i = 0; i < all.Count; i++)
                foreach (Transform child in all[i].transform.children)
                    all.Add(child.gameObject);
            return all;
        }

        internal static List<GameObject> ActiveSubtree(GameObject root)
        {
            return Subtree(root).Where(g => g.activeInHierarchy).ToList();
        }

        internal static void SetAsset(GameObject root, bool asset)
        {
            foreach (GameObject go in Subtree(root))
            {
                go.isAsset = asset;
                if (!asset && !_objects.Contains(go))
                    _objects.Add(go);
            }
        }

        /// <summary>Sends Awake/OnEnable or OnDisable to the objects whose activity changed.</summary>
        internal static void ActivationChanged(GameObject root, List<GameObject> activeBefore)
        {
            foreach (GameObject go in Subtree(root))
            {
                bool was = activeBefore.Contains(go), now = go.activeInHierarchy;
                if (was == now)
                    continue;
                foreach (Component c in go.components.ToList())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null || c.destroyed)
                        continue;
                    if (now)
                        Awaken(b);
                    else
                    {
                        if (b.enabled && b.awoken)
                            Send(b, "OnDisable");
                        StopAllCoroutines(b as MonoBehaviour);
                    }
                }
            }
        }

        /// <summary>
        /// Awake then OnEnable, when the component's object is active. A component the missing
        /// scene held (loaded) was awoken with the scene, whatever the object's state now.
        /// </summary>
        internal static void Awaken(Component c, bool loaded = false)
        {
            Behaviour b = c as Behaviour;
            if (b == null || (!loaded && !c.gameObject.activeInHierarchy))
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                Send(b, "OnEnable");
        }

        internal static void Send(Component c, string message)
        {
            MethodInfo method = FindMessage(c.GetType(), message);
            if (method == null)
                return;
            try
            {
                method.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException, c);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            lock (_messages)
            {
                MethodInfo found;
                if (_messages.TryGetValue((type, message), out found))
                    return found;
                for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _messages[(type, message)] = found;
                return found;
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            obj.destroyPending = true;
            if (!_toDestroy.Contains(obj))
                _toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (component is Transform)
                return;
            if (go != null)
            {
                List<GameObject> subtree = Subtree(go);
                foreach (GameObject g in subtree)
                    foreach (Component c in g.components.ToList())
                        if (c is Behaviour && ((Behaviour)c).awoken && g.activeInHierarchy && ((Behaviour)c).enabled)
                            Send(c, "OnDisable");
                foreach (GameObject g in subtree)
                    foreach (Component c in g.components.ToList())
                    {
                        if (c is Behaviour && ((Behaviour)c).awoken)
                            Send(c, "OnDestroy");
                        StopAllCoroutines(c as MonoBehaviour);
                        c.destroyed = true;
                    }
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                foreach (GameObject g in subtree)
                    g.destroyed = true;
                _objects.RemoveAll(o => o.destroyed);
            }
            else if (component != null)
            {
                Behaviour b = component as Behaviour;
                if (b != null && b.awoken)
                {
                    if (b.enabled && b.gameObject.activeInHierarchy)
                        Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                StopAllCoroutines(component as MonoBehaviour);
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
                obj.destroyed = true;
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame.</summary>
        public static void Frame()
        {
            _inFrame = true;
            Time.Advance();
            List<Behaviour> behaviours = LiveBehaviours();
            foreach (Behaviour b in behaviours)
                if (!b.started && IsLive(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (Behaviour b in behaviours)
                    if (b.started && IsLive(b))
                        Send(b, message);
            RunCoroutines(false);
            foreach (Behaviour b in behaviours)
                if (b.started && IsLive(b))
                    Send(b, "LateUpdate");
            RunCoroutines(true);
            foreach (Object obj in _toDestroy.ToList())
                DestroyNow(obj);
            _toDestroy.Clear();
            _inFrame = false;
            if (Application.isQuitting && !_quitSent)
            {
                _quitSent = true;
                foreach (Behaviour b in LiveBehaviours())
                    Send(b, "OnApplicationQuit");
            }
        }

        private static bool IsLive(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        private static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> live = new List<Behaviour>();
            foreach (GameObject go in _objects.ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToList())
                        if (c is Behaviour && IsLive((Behaviour)c) && ((Behaviour)c).awoken)
                            live.Add((Behaviour)c);
            return live;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                coroutine.done = true;
                return coroutine;
            }
            _coroutines.Add(coroutine);
            coroutine.Step(_inFrame);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
                coroutine.done = true;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            if (owner == null)
                return;
            foreach (Coroutine c in _coroutines)
                if ((object)c.owner == owner)
                    c.done = true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in _coroutines.ToList())
                if (!c.done && c.Ready(endOfFrame))
                    c.Step(true);
            _coroutines.RemoveAll(c => c.done);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitingFor;
        private int _frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            object wait = _waitingFor;
            if (wait is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            if (wait == null)
                return Time.frameCount > _frame;
            if (wait is WaitForSeconds)
                return Time.time >= ((WaitForSeconds)wait).until;
            if (wait is WaitForSecondsRealtime)
                return Time.realtimeSinceStartup >= ((WaitForSecondsRealtime)wait).until;
            if (wait is Coroutine)
                return ((Coroutine)wait).done;
            return true;
        }

        internal void Step(bool inFrame)
        {
            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, owner);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    _stack.Push((IEnumerator)current);
                    continue;
                }
                if (current is WaitForSeconds)
                    ((WaitForSeconds)current).Begin();
                if (current is WaitForSecondsRealtime)
                    ((WaitForSecondsRealtime)current).Begin();
                _waitingFor = current;
                _frame = Time.frameCount;
                return;
            }
            done = true;
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>Run as a nested enumerator: the coroutine waits a frame at a time while keepWaiting.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        private readonly float _seconds;
        internal float until;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }

        internal void Begin()
        {
            until = Time.time + _seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        private readonly float _seconds;
        internal float until;

        public WaitForSecondsRealtime(float seconds)
        {
            _seconds = seconds;
        }

        internal void Begin()
        {
            until = Time.realtimeSinceStartup + _seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return _predicate(); }
        }
    }
}
