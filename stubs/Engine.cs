// Stand-in for the Unity engine's object model and frame loop: a small replacement, not the engine.
// Scripts get Awake, OnEnable, Start, FixedUpdate, Update and LateUpdate by name, Invoke and coroutines
// count scaled time, and Engine (for the host only) runs the frames, loads scenes and resets it all.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Destruction takes effect at once here, removing the object from lookups immediately;
        /// Unity delays it until after the current update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null)
                return;
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (Component c in go.components)
                    c.destroyed = true;
                foreach (Transform child in go.transform.children.ToArray())
                    Destroy(child.gameObject);
                go.transform.SetParent(null);
                Engine.objects.Remove(go);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return Engine.objects.Where(o => includeInactive || o.activeInHierarchy)
                .SelectMany(o => o.components.Cast<Object>().Prepend(o)).OfType<T>().ToArray();
        }

        // Like the engine, a destroyed object equals null and is false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag here. Unlike Unity, activating calls no Awake or OnEnable on the spot
        /// and deactivating calls no OnDisable; scripts of a newly active object are woken at the
        /// next frame.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, where Awake runs during AddComponent on an active object, scripts here
            // wait for the next frame's Awake pass.
            T component = new T { name = name, gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour script)
                Engine.scripts.Add(script);
            return component;
        }

        public T GetComponent<T>() where T : Component => GetComponents<T>().FirstOrDefault();

        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public T GetComponentInParent<T>() where T : Component
        {
            return GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
        }

        /// <summary>
        /// Matches the bare name only; Unity also accepts a path with slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            // Turning a script off calls no OnDisable here, unlike Unity.
            set
            {
                bool turnedOn = value && !isEnabled;
                isEnabled = value;
                if (turnedOn && this is MonoBehaviour script && script.awoken && gameObject.activeInHierarchy)
                    Engine.Call(script, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Engine.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(p => p.owner == this && p.method == methodName);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            var pending = new Engine.Pending { owner = this, routine = routine };
            Engine.coroutines.Add(pending);
            Engine.Step(pending);
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.RemoveAll(p => p.owner == this);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>The host's side of the engine: frames, scene loading and a reset for tests.</summary>
    public static class Engine
    {
        internal class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public float due;
            public int frame;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static List<Pending> invokes = new List<Pending>(), coroutines = new List<Pending>();
        internal static float time;
        internal static int frameCount, sceneToLoad = -1;

        /// <summary>Builds the scene of a build index, as the engine loads a saved scene.</summary>
        public static Action<int> sceneBuilder;

        /// <summary>Runs the frames of that many seconds (at least one), each 1/60 s of real time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds * 60));
            Stopwatch clock = Stopwatch.StartNew();
            for (int i = 1; i <= frames; i++)
            {
                Frame();
                int rest = (int)(i * 1000 / 60 - clock.ElapsedMilliseconds);
                if (rest > 0)
                    Thread.Sleep(rest);
            }
        }

        /// <summary>Destroys every object and forgets all timers, time and PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray())
                Object.Destroy(o);
            scripts.Clear();
            invokes.Clear();
            coroutines.Clear();
            sceneToLoad = -1;
            time = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
        }

        static void Frame()
        {
            if (sceneToLoad >= 0)
            {
                int scene = sceneToLoad;
                sceneToLoad = -1;
                foreach (GameObject o in objects.ToArray())
                    if (!o.kept)
                        Object.Destroy(o);
                sceneBuilder(scene);
            }
            frameCount++;
            time += Time.deltaTime;
            scripts.RemoveAll(s => s.destroyed);
            invokes.RemoveAll(p => p.owner.destroyed);
            coroutines.RemoveAll(p => p.owner.destroyed);
            foreach (MonoBehaviour s in scripts.ToArray())
                if (!s.awoken && Live(s))
                {
                    s.awoken = true;
                    Call(s, "Awake");
                    if (s.enabled && Live(s))
                        Call(s, "OnEnable");
                }
            foreach (MonoBehaviour s in Running())
                if (!s.started)
                {
                    s.started = true;
                    Call(s, "Start");
                }
            if (Time.deltaTime > 0)
            {
                // FixedUpdate and the physics step run exactly once per frame with the frame's
                // deltaTime, whereas Unity runs them on a fixed timestep, zero or more times a
                // frame.
                Every("FixedUpdate");
                foreach (GameObject o in objects.ToArray())
                    if (o.activeInHierarchy)
                        o.GetComponent<Rigidbody>()?.Step();
            }
            Every("Update");
            foreach (Pending p in invokes.ToArray())
                if (invokes.Contains(p) && Live(p.owner) && time >= p.due)
                {
                    invokes.Remove(p);
                    Call(p.owner, p.method);
                }
            foreach (Pending p in coroutines.ToArray())
                if (coroutines.Contains(p) && Live(p.owner) && p.frame < frameCount && time >= p.due)
                    Step(p);
            Every("LateUpdate");
        }

        static bool Live(MonoBehaviour s) => !s.destroyed && s.gameObject.activeInHierarchy;

        static MonoBehaviour[] Running() => scripts.Where(s => s.awoken && s.enabled && Live(s)).ToArray();

        static void Every(string method)
        {
            foreach (MonoBehaviour s in Running())
                if (s.started && Live(s) && s.enabled)
                    Call(s, method);
        }

        internal static void Call(MonoBehaviour script, string method)
        {
            script.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes)
                ?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that much scaled time.
        internal static void Step(Pending p)
        {
            if (!p.routine.MoveNext())
            {
                coroutines.Remove(p);
                return;
            }
            p.frame = frameCount;
            p.due = time + ((p.routine.Current as WaitForSeconds)?.seconds ?? 0);
        }
    }
}
