// Stand-in for the Unity engine, not the real one: the frame loop, scenes, time, input, the
// screen, the application and the log, plus the small surface a host uses (Engine) to register
// scenes, make prefabs, run frames and feed the mouse and keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's side of the stand-in: what the Unity editor or player would do.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<GameObject, float>> pendingDestroys = new List<KeyValuePair<GameObject, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static string pendingScene;
        static float gameTime;

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>A GameObject kept out of the scene, for Instantiate to clone.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { isPrefab = true };
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return all.Where(go => go.inScene && go.activeInHierarchy).ToList();
        }

        /// <summary>Host: every component of type T on the active objects of the scene.</summary>
        public static List<T> FindAll<T>()
        {
            return SceneObjects().SelectMany(go => go.components.OfType<T>()).ToList();
        }

        /// <summary>The enabled components of type T on the scene's active objects, those that pass the filter.</summary>
        static List<T> Live<T>(Func<T, bool> filter = null) where T : Component
        {
            return FindAll<T>().Where(c => !(c is Behaviour b && !b.enabled) && (filter == null || filter(c))).ToList();
        }

        /// <summary>Loads a scene at once: the old one is destroyed, the builder runs, Awake follows.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name))
                throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (GameObject go in all.Where(go => go.inScene && go.transform.parent == null).ToList())
                DestroyNow(go);
            all.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            contacts.Clear();
            SceneManager.active = new Scene { name = name };
            scenes[name]();
            AwakeAndStart(false);
        }

        static void AwakeAndStart(bool start)
        {
            while (true)
            {
                var toWake = SceneObjects().SelectMany(go => go.components).Where(c => !c.awoken).ToList();
                foreach (Component c in toWake)
                {
                    c.awoken = true;
                    (c as MonoBehaviour)?.Send("Awake");
                }
                var toStart = start ? Live<MonoBehaviour>(b => !b.started) : new List<MonoBehaviour>();
                foreach (MonoBehaviour c in toStart)
                {
                    c.started = true;
                    c.Send("Start");
                }
                if (toWake.Count == 0 && toStart.Count == 0)
                    return;
            }
        }

        /// <summary>One frame of 1/50 s: Awake/Start, physics step, Update, coroutines, destroys, load.</summary>
        public static void Frame()
        {
            Input.BeginFrame();
            AwakeAndStart(true);
            // Exactly one physics step per frame here, none while timeScale is 0, whereas Unity
            // runs FixedUpdate as many times as the elapsed scaled time needs.
            if (Time.timeScale > 0f)
                PhysicsStep();
            foreach (MonoBehaviour b in Live<MonoBehaviour>(b => b.started))
                b.Send("Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                // Each coroutine advances one step per frame after Update, and whatever it yields
                // is ignored, so any wait instruction lasts one frame; Unity waits out the yielded
                // instruction.
                if (!c.owner || !c.routine.MoveNext())
                    coroutines.Remove(c);
            }
            gameTime += Time.deltaTime;
            foreach (var pending in pendingDestroys.Where(p => p.Value <= gameTime).ToList())
            {
                pendingDestroys.Remove(pending);
                if (pending.Key)
                    DestroyNow(pending.Key);
            }
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        static void PhysicsStep()
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>(b => b.started))
                b.Send("FixedUpdate");
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D rb in Live<Rigidbody2D>())
            {
                rb.velocity += rb.pendingForce / rb.mass * dt + Physics2D.gravity * rb.gravityScale * dt;
                rb.pendingForce = Vector2.zero;
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }

            var colliders = Live<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
            {
                foreach (Collider2D b in colliders)
                {
                    // Any overlap between colliders on different objects, where at least one
                    // object has a Rigidbody2D, is reported as a trigger. There is no isTrigger
                    // check, no collision response and no OnCollision message, unlike Unity.
                    if (a.gameObject != b.gameObject && a.Overlaps(b) && !now.Contains((b, a)))
                        now.Add((a, b));
                }
            }
            foreach (var pair in now)
                SendTrigger(pair, contacts.Contains(pair) || contacts.Contains((pair.Item2, pair.Item1)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in contacts.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1))).ToList())
                SendTrigger(pair, "OnTriggerExit2D");
            contacts = now;
        }

        static void SendTrigger((Collider2D, Collider2D) pair, string message)
        {
            foreach (MonoBehaviour m in pair.Item1.gameObject.components.OfType<MonoBehaviour>().ToList())
                m.Send(message, pair.Item2);
            foreach (MonoBehaviour m in pair.Item2.gameObject.components.OfType<MonoBehaviour>().ToList())
                m.Send(message, pair.Item1);
        }

        internal static void Destroy(Object obj, float t)
        {
            // Destroying anything but a GameObject is ignored here, whereas Unity's Destroy also
            // removes a single component.
            if (obj is GameObject go)
                pendingDestroys.Add(new KeyValuePair<GameObject, float>(go, gameTime + t));
        }

        static void DestroyNow(GameObject go)
        {
            foreach (Transform child in go.transform.Children().ToList())
                DestroyNow(child.gameObject);
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().Where(m => m.awoken))
                m.Send("OnDestroy");
            foreach (Component c in go.components)
                c.destroyed = true;
            go.destroyed = true;
            all.Remove(go);
        }

        internal static void RequestLoad(string name) { pendingScene = name; }

        /// <summary>Clones a prefab's hierarchy into the scene: fresh components, public fields copied,
        /// references into the prefab's own hierarchy pointed at the clones.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var sources = new List<GameObject>();
            GameObject root = CloneTree(original, null, map, sources);
            foreach (GameObject source in sources)
            {
                foreach (Component c in source.components.Where(c => !(c is Transform)))
                {
                    Component copy = (Component)map[c];
                    foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                        f.SetValue(copy, Remap(f.GetValue(c), map));
                }
            }
            return root;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> sources)
        {
            GameObject copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
                map[c] = copy.AddComponent(c.GetType());
            sources.Add(source);
            foreach (Transform child in source.transform.Children().ToList())
                CloneTree(child.gameObject, copy.transform, map, sources);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object clone))
                return clone;
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// Every frame lasts 0.02 s here, whatever the real time, and fixedDeltaTime cannot be set,
        /// unlike Unity.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float unscaledDeltaTime { get { return 0.02f; } }
        public static float deltaTime { get { return 0.02f * timeScale; } }
    }

    public enum KeyCode { Escape, P }

    public static class Input
    {
        static bool held, wasHeld, up;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition;

        /// <summary>Host: the left button's state and the cursor for the next frame.</summary>
        public static void SetMouse(bool leftHeld, Vector3 position)
        {
            held = leftHeld;
            mousePosition = position;
        }

        /// <summary>Host: a key pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        internal static void BeginFrame() { up = wasHeld && !held; }

        internal static void EndFrame()
        {
            wasHeld = held;
            keysDown.Clear();
        }

        /// <summary>
        /// Only the left button (0) is tracked; other buttons always read false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 1280 by 720 here, whereas Unity reports the actual window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Application
    {
        /// <summary>Host: true once Quit has been called.</summary>
        public static bool quitCalled;

        /// <summary>
        /// Only sets the flag the host loop checks, whereas Unity closes the running player.
        /// </summary>
        public static void Quit() { quitCalled = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static Scene active;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
    }
}
