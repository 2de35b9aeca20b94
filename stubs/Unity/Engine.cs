// Stand-in for the Unity player loop (not the Unity engine): it wakes, updates and destroys the scene's
// objects frame by frame, copies prefabs, loads the registered scene and runs tasks' continuations on the
// main thread. The host (example/, tests/) drives it with Run and Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<(Object target, float due)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly MainThreadScheduler scheduler = new MainThreadScheduler();
        internal static bool Building;
        internal static string PendingScene;

        public static bool Quit { get; set; }
        public static int FrameCount { get; private set; }

        /// <summary>Makes an object a prefab asset: it and its children never wake and are not found.</summary>
        public static GameObject Prefab(GameObject root)
        {
            root.isAsset = true;
            return root;
        }

        /// <summary>Runs host code as the main thread would, then the task continuations it queued.</summary>
        public static void Run(Action action)
        {
            var task = new Task(action);
            task.RunSynchronously(scheduler);
            scheduler.Drain();
            task.GetAwaiter().GetResult();
        }

        public static void Frame() => Run(Step);

        /// <summary>
        /// Behaviours get only Awake, Start, FixedUpdate, Update and OnDestroy here, while Unity
        /// also sends OnEnable, OnDisable, LateUpdate and other messages.
        /// </summary>
        static void Step()
        {
            Input.NextFrame();
            // Every frame advances by fixedDeltaTime times timeScale, not by the measured frame
            // time as in Unity.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            FrameCount++;
            foreach (var behaviour in Live().Where(b => !b.started).ToList())
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per unpaused frame here, while Unity may run it
                // zero or several times per frame depending on elapsed time.
                foreach (var behaviour in Live().ToList())
                {
                    Send(behaviour, "FixedUpdate");
                }
                Physics2D.Step(Time.deltaTime);
            }
            foreach (var behaviour in Live().Where(b => b.started).ToList())
            {
                Send(behaviour, "Update");
            }
            foreach (var coroutine in Coroutines.ToList())
            {
                if (!Alive(coroutine.Owner))
                {
                    Coroutines.Remove(coroutine);
                }
                else if (!(coroutine.Routine.Current is WaitUntil wait) || wait.Predicate())
                {
                    if (!Step(coroutine))
                    {
                        Coroutines.Remove(coroutine);
                    }
                }
            }
            foreach (var entry in destroyQueue.Where(e => e.due <= Time.time).ToList())
            {
                destroyQueue.Remove(entry);
                DestroyNow(entry.target);
            }
            if (PendingScene != null)
            {
                Load(PendingScene);
            }
        }

        static bool Alive(MonoBehaviour b) => Object.Alive(b) && b.gameObject.activeInHierarchy;

        static IEnumerable<MonoBehaviour> Live() =>
            SceneObjects().SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.awoken && b.enabled);

        internal static IEnumerable<GameObject> SceneObjects() =>
            Objects.ToList().Where(g => g.InScene && g.activeInHierarchy);

        internal static bool Step(Coroutine coroutine)
        {
            try
            {
                return coroutine.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        /// <summary>Builds the registered scene now, after removing every object of the scene before it.</summary>
        public static void Load(string name)
        {
            PendingScene = null;
            foreach (var gameObject in Objects.Where(g => g.InScene && g.transform.parent == null).ToList())
            {
                DestroyNow(gameObject);
            }
            Coroutines.Clear();
            destroyQueue.Clear();
            Physics2D.Contacts.Clear();
            Building = true;
            try
            {
                SceneManager.Build(name);
            }
            finally
            {
                Building = false;
            }
            foreach (var gameObject in SceneObjects().ToList())
            {
                Wake(gameObject);
            }
        }

        internal static void Wake(GameObject gameObject)
        {
            if (Building || !gameObject.InScene || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var component in gameObject.components.ToList())
            {
                Awake(component);
            }
            foreach (var child in gameObject.transform.children.ToList())
            {
                Wake(child.gameObject);
            }
        }

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour behaviour && !behaviour.awoken && Object.Alive(behaviour))
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
        }

        internal static void Send(MonoBehaviour target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var info))
            {
                for (var type = target.GetType(); info == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    info = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                }
                methods[key] = info;
            }
            if (info == null || !Object.Alive(target))
            {
                return;
            }
            try
            {
                info.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void DestroyLater(Object target, float delay)
        {
            if (Object.Alive(target))
            {
                destroyQueue.Add((target, Time.time + delay));
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (!Object.Alive(target))
            {
                return;
            }
            if (target is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (var component in gameObject.components.Skip(1).ToList())
                {
                    DestroyNow(component);
                }
                gameObject.transform.SetParent(null);
                gameObject.destroyed = true;
                gameObject.transform.destroyed = true;
                Objects.Remove(gameObject);
            }
            else if (target is Component component && !(target is Transform))
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
                copy.transform.SetParent(parent, true);
            }
            else if (parent != null)
            {
                // Placing the copy under a parent without a position adds only the parent's
                // position to the copy's; Unity's local placement would also apply the parent's
                // rotation and scale.
                copy.transform.SetParent(parent, false);
            }
            Wake(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Skip(1).Where(Object.Alive))
            {
                var added = (Component)Activator.CreateInstance(component.GetType(), true);
                added.gameObject = copy;
                copy.components.Add(added);
                map[component] = added;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                var fromStandIn = type.Assembly == typeof(Engine).Assembly;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Readonly public fields are copied as well, although Unity does not serialize
                    // them.
                    var serialized = fromStandIn || field.IsPublic || field.IsDefined(typeof(SerializeField));
                    if (serialized && !field.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        // A value that is neither a Unity object nor an Object array is assigned
                        // by reference, so a serialized list or plain class ends up shared by the
                        // original and the copy; Unity's Instantiate gives the copy its own
                        // instance.
                        field.SetValue(copy, Remap(field.GetValue(source), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out var mapped):
                    return mapped;
                case UnityEventBase unityEvent:
                    return unityEvent.Copy(o => (Object)Remap(o, map));
                case Object[] array:
                    var copy = (Object[])array.Clone();
                    for (var i = 0; i < copy.Length; i++)
                    {
                        copy[i] = (Object)Remap(copy[i], map);
                    }
                    return copy;
                default:
                    return value;
            }
        }

        sealed class MainThreadScheduler : TaskScheduler
        {
            readonly Queue<Task> queue = new Queue<Task>();

            protected override void QueueTask(Task task) => queue.Enqueue(task);
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() => queue.ToArray();

            internal void Drain()
            {
                while (queue.Count > 0)
                {
                    TryExecuteTask(queue.Dequeue());
                }
            }
        }
    }
}
