// Stand-in for Unity's engine: the runtime that Unity's player loop is. Scenes in build order, the frame
// step, the frame's input, object lifecycle, coroutines and a reset for tests. Only the host and the
// tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Step advances time by this fixed amount times timeScale, whatever the wall clock
        /// does, whereas Unity measures the real length of each frame.
        /// </summary>
        public const float FrameTime = 0.02f;

        public static TextWriter Output = Console.Out;
        public static bool QuitRequested { get; internal set; }
        public static IReadOnlyList<GameObject> Objects => objects;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        internal static int frame;
        internal static float time;
        internal static float unscaledTime;
        internal static float timeScale = 1f;
        internal static Scene activeScene;

        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int pendingScene = -1;
        // Above zero while a scene builder runs or a copy is made: what is created then wakes afterwards.
        static int suspended;

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        // Forgets every object, scene and the time, and resets the game's static fields as entering play
        // mode does.
        public static void Reset()
        {
            objects.Clear();
            scenes.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            Physics2D.touching.Clear();
            keys = new HashSet<KeyCode>();
            lastKeys = new HashSet<KeyCode>();
            frame = 0;
            time = unscaledTime = 0f;
            Time.deltaTime = 0f;
            timeScale = 1f;
            pendingScene = -1;
            suspended = 0;
            QuitRequested = false;
            activeScene = default;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Assembly-CSharp"))
            {
                foreach (Type type in assembly.GetTypes().Where(t => !t.IsDefined(typeof(CompilerGeneratedAttribute)) && !t.IsGenericTypeDefinition))
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsLiteral && !field.IsInitOnly && !field.IsDefined(typeof(CompilerGeneratedAttribute)))
                        {
                            field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                        }
                    }
                }
            }
        }

        // Loads a scene at once, as pressing Play with that scene open does.
        public static void LoadScene(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
            {
                throw new ArgumentException("No scene named " + name);
            }
            Load(index);
        }

        // One frame: input, physics, Update, coroutines, then the end of the frame.
        public static void Step(IEnumerable<KeyCode> down = null, Action afterInput = null)
        {
            frame++;
            lastKeys = keys;
            keys = new HashSet<KeyCode>(down ?? Enumerable.Empty<KeyCode>());
            Time.deltaTime = FrameTime * timeScale;
            time += Time.deltaTime;
            unscaledTime += FrameTime;
            if (afterInput != null)
            {
                Guard(afterInput);
            }
            RunStarts();
            if (timeScale > 0f)
            {
                // FixedUpdate and the physics step run exactly once per frame here, whereas Unity
                // runs them zero or more times per frame to keep pace with its fixed timestep.
                ForEachBehaviour(b => Send(b, "FixedUpdate"));
                Physics2D.Simulate(Time.deltaTime);
            }
            RunStarts();
            ForEachBehaviour(b =>
            {
                if (b is MonoBehaviour)
                {
                    Send(b, "Update");
                }
                else
                {
                    Guard(b.Tick);
                }
            });
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.Ready())
                {
                    Resume(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
            ProcessDestroys();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                Load(index);
            }
        }

        // Runs an action as an engine call-back: an exception is printed and the game goes on.
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Makes a template of an object built in a scene builder: it stays outside every scene and only its
        // Instantiate'd copies run.
        public static GameObject Prefab(GameObject go)
        {
            go.transform.SetParent(null);
            foreach (GameObject part in go.GetComponentsInChildren<Transform>().Select(t => t.gameObject))
            {
                part.isPrefab = true;
                objects.Remove(part);
            }
            return go;
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene " + index + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = index;
        }

        internal static void RequestLoad(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = index;
        }

        static void Load(int index)
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent is null && !o.kept).ToArray())
            {
                DestroyNow(go);
            }
            Physics2D.Forget();
            activeScene = new Scene(scenes[index].name);
            int first = objects.Count;
            suspended++;
            try
            {
                scenes[index].build();
            }
            finally
            {
                suspended--;
            }
            GameObject[] built = objects.Skip(first).ToArray();
            foreach (GameObject go in built)
            {
                go.components.ForEach(Serialization.FillDefaults);
            }
            foreach (GameObject go in built.Where(g => !g.destroyed && g.activeInHierarchy))
            {
                Wake(go);
            }
            ProcessDestroys();
        }

        static bool Live(GameObject go) => !go.destroyed && !go.isPrefab && go.activeInHierarchy;

        static void ForEachBehaviour(Action<Behaviour> action)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (Live(go) && c is Behaviour b && !b.destroyed && b.awoken && b.enabled && (b.started || !(b is MonoBehaviour)))
                    {
                        action(b);
                    }
                }
            }
        }

        static void RunStarts()
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (Live(go) && c is MonoBehaviour b && !b.destroyed && b.awoken && !b.started && b.enabled)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                }
            }
        }

        // Awake and OnEnable for every component of an object that has just become active.
        static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                WakeComponent(c);
            }
        }

        static void WakeComponent(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed || !Live(b.gameObject))
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && Live(b.gameObject))
            {
                Enable(b);
            }
        }

        static void Enable(Behaviour b)
        {
            if (b is MonoBehaviour)
            {
                Send(b, "OnEnable");
            }
            else
            {
                b.OnEngineEnable();
            }
        }

        static void Disable(Behaviour b)
        {
            if (b is MonoBehaviour)
            {
                Send(b, "OnDisable");
            }
            else
            {
                b.OnEngineDisable();
            }
        }

        internal static void Added(Component c)
        {
            if (suspended == 0)
            {
                WakeComponent(c);
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (suspended > 0 || go.isPrefab || go.destroyed)
            {
                return;
            }
            foreach (GameObject part in ActiveSubtree(go))
            {
                if (active)
                {
                    Wake(part);
                }
                else
                {
                    Sleep(part);
                }
            }
        }

        // The object and those of its descendants whose own active flags are all on.
        static IEnumerable<GameObject> ActiveSubtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    foreach (GameObject part in ActiveSubtree(child.gameObject))
                    {
                        yield return part;
                    }
                }
            }
        }

        static void Sleep(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.awoken && b.enabled)
                {
                    Disable(b);
                }
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(m);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (suspended > 0 || !b.awoken || !Live(b.gameObject))
            {
                return;
            }
            if (b.enabled)
            {
                Enable(b);
            }
            else
            {
                Disable(b);
            }
        }

        internal static void Keep(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
            {
                go.transform.SetParent(null);
                go.kept = true;
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null) && !toDestroy.Contains(obj))
            {
                toDestroy.Add(obj);
            }
        }

        static void ProcessDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                if (Live(go))
                {
                    foreach (GameObject part in ActiveSubtree(go).ToArray())
                    {
                        Sleep(part);
                    }
                }
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
                // Components are only flagged as destroyed and no OnDestroy message is sent,
                // unlike Unity, which calls OnDestroy on the awoken scripts of a destroyed object.
                go.components.ForEach(c => c.destroyed = true);
                objects.Remove(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.awoken && b.enabled && Live(c.gameObject))
                {
                    Disable(b);
                }
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(m);
                }
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            suspended++;
            try
            {
                copy = Serialization.CloneTree(source, map);
            }
            finally
            {
                suspended--;
            }
            copy.name = source.name + "(Clone)";
            if (parent is null)
            {
                copy.transform.position = source.transform.position;
            }
            else
            {
                copy.transform.SetParent(parent, false);
            }
            foreach (Component c in map.Values.OfType<Component>())
            {
                Serialization.FillDefaults(c);
            }
            if (suspended == 0 && copy.activeInHierarchy)
            {
                foreach (GameObject part in ActiveSubtree(copy).ToArray())
                {
                    Wake(part);
                }
            }
            return (T)map[original];
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!Live(owner.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner))
            {
                co.done = true;
            }
        }

        // Runs the coroutine up to its next wait. A yielded IEnumerator runs nested at once.
        static void Resume(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    co.done = true;
                    Debug.LogException(e);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.Wait(yielded);
                return;
            }
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int readyFrame;
        float readyTime;
        Coroutine awaited;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Wait(object yielded)
        {
            readyFrame = Engine.frame + 1;
            readyTime = yielded is WaitForSeconds w ? Engine.time + w.seconds : 0f;
            awaited = yielded as Coroutine;
        }

        internal bool Ready() => Engine.frame >= readyFrame && Engine.time >= readyTime && (awaited is null || awaited.done);
    }
}
