// Stand-in for the Unity engine's player loop, scenes, input, time and logging. Engine is the
// host's part: the start registers its scenes in build order, runs frames and feeds Input.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine : Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
        }

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<(string name, System.Action build)> _scenes = new List<(string, System.Action)>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly List<Routine> _routines = new List<Routine>();
        static int _frame;
        static bool _building;
        internal static int _pendingScene = -1;

        /// <summary>Registers a scene in build order with the function that builds its objects.</summary>
        public static void AddScene(string name, System.Action build) => _scenes.Add((name, build));

        /// <summary>A fresh player: no objects, scenes, routines, input or contacts.</summary>
        public static void Reset()
        {
            _objects.Clear();
            _scenes.Clear();
            _destroyQueue.Clear();
            _routines.Clear();
            _pendingScene = -1;
            Input.Clear();
            Physics2D.Clear();
        }

        /// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines, then destroys and scene loads.</summary>
        public static void Frame()
        {
            Input.NextFrame();
            foreach (MonoBehaviour script in Scripts().Where(s => !s._started))
            {
                script._started = true;
                Send(script, "Start");
            }
            // FixedUpdate runs exactly once per frame in this stub, before Update, unlike Unity,
            // where it runs as many times as the fixed timestep calls for, possibly none.
            Broadcast("FixedUpdate");
            Physics2D.Step();
            Broadcast("Update");
            foreach (Routine routine in _routines.ToArray())
            {
                if (!routine.owner || !routine.owner.gameObject.activeInHierarchy)
                {
                    _routines.Remove(routine);
                }
                else if (routine.frame <= _frame && !Step(routine))
                {
                    _routines.Remove(routine);
                }
            }
            _frame++;
            DestroyQueued();
            if (_pendingScene >= 0)
            {
                Load();
                DestroyQueued();
            }
        }

        /// <summary>Calls a message on every active, enabled script, as the player loop and the scene view do.</summary>
        public static void Broadcast(string message)
        {
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.enabled && script.gameObject.activeInHierarchy)
                {
                    Send(script, message);
                }
            }
        }

        internal static IEnumerable<GameObject> Objects() => _objects.ToArray();

        internal static IEnumerable<T> Active<T>() => Objects().Where(g => g.activeInHierarchy).SelectMany(g => g._components.ToArray()).OfType<T>();

        static List<MonoBehaviour> Scripts() => Active<MonoBehaviour>().Where(s => s.enabled && s._awoken).ToList();

        /// <summary>Calls a script's message if it has one; an exception is logged and the frame goes on.</summary>
        internal static void Send(MonoBehaviour script, string message, params object[] args)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Register(GameObject gameObject) => _objects.Add(gameObject);

        /// <summary>Awake for each component that is now active in the hierarchy, children included.</summary>
        internal static void Wake(GameObject gameObject)
        {
            if (_building || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject._components.ToArray())
            {
                if (!component._awoken)
                {
                    component._awoken = true;
                    if (component is MonoBehaviour script)
                    {
                        Send(script, "Awake");
                    }
                }
            }
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                Wake(gameObject.transform.GetChild(i).gameObject);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Step(routine))
            {
                _routines.Add(routine);
            }
            return routine;
        }

        internal static void StopCoroutine(Coroutine routine) => _routines.Remove(routine as Routine);

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that much game time.
        static bool Step(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            float seconds = routine.body.Current is WaitForSeconds wait ? wait._seconds : 0;
            routine.frame = _frame + System.Math.Max(1, (int)System.Math.Ceiling(seconds / Time.deltaTime - 0.001));
            return true;
        }

        /// <summary>Copies a hierarchy with its components; references inside it point at the copies.</summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            Collect(original, copies);
            foreach (Object copy in copies.Values)
            {
                for (System.Type type = copy.GetType(); type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(copy, Remap(field.GetValue(copy), copies));
                    }
                }
                if (copy is Component component)
                {
                    component._awoken = component._started = false;
                }
                else
                {
                    ((GameObject)copy)._keep = false;
                    _objects.Add((GameObject)copy);
                }
            }
            GameObject root = (GameObject)copies[original];
            root.name = original.name + "(Clone)";
            root.transform._parent = null;
            return root;
        }

        static void Collect(GameObject gameObject, Dictionary<Object, Object> copies)
        {
            copies[gameObject] = gameObject.Copy();
            foreach (Component component in gameObject._components)
            {
                copies[component] = component.Copy();
            }
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                Collect(gameObject.transform.GetChild(i).gameObject, copies);
            }
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj)
            {
                return copies.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value is System.Array array)
            {
                System.Array result = (System.Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Remap(array.GetValue(i), copies), i);
                }
                return result;
            }
            if (value is IList list)
            {
                IList result = (IList)System.Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    result.Add(Remap(item, copies));
                }
                return result;
            }
            if (value is IDictionary dictionary)
            {
                IDictionary result = (IDictionary)System.Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry entry in dictionary)
                {
                    result[entry.Key] = entry.Value;
                }
                return result;
            }
            return value;
        }

        internal static void Destroy(Object obj) => _destroyQueue.Add(obj);

        static void DestroyQueued()
        {
            foreach (Object obj in _destroyQueue.ToArray())
            {
                if (obj is GameObject gameObject)
                {
                    Kill(gameObject);
                }
                else if (obj is Component component)
                {
                    component._destroyed = true;
                    component.gameObject._components.Remove(component);
                }
            }
            _destroyQueue.Clear();
        }

        static void Kill(GameObject gameObject)
        {
            while (gameObject.transform.childCount > 0)
            {
                Kill(gameObject.transform.GetChild(0).gameObject);
            }
            gameObject.transform._parent?._children.Remove(gameObject.transform);
            gameObject._destroyed = true;
            gameObject._components.ForEach(c => c._destroyed = true);
            _objects.Remove(gameObject);
        }

        static void Load()
        {
            (string name, System.Action build) scene = _scenes[_pendingScene];
            _pendingScene = -1;
            foreach (GameObject gameObject in Objects())
            {
                if (gameObject.transform.parent == null && !gameObject._keep)
                {
                    Kill(gameObject);
                }
            }
            Debug.Log("Loaded scene " + scene.name);
            _building = true;
            scene.build();
            _building = false;
            foreach (GameObject gameObject in Objects())
            {
                Wake(gameObject);
            }
        }

        internal static int SceneIndex(string name) => _scenes.FindIndex(s => s.name == name);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 in this stub and shared by Update and FixedUpdate, unlike Unity, where
        /// deltaTime in Update is the measured frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    /// <summary>
    /// Only three keys exist in this stub, unlike Unity's KeyCode, which covers every key, so
    /// parsing any other key name fails.
    /// </summary>
    public enum KeyCode { E, H, R }

    public static class Input
    {
        public static Vector3 mousePosition;
        static readonly HashSet<KeyCode> _next = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static bool _held, _wasHeld, _nextHeld;

        /// <summary>Host: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) => _next.Add(key);

        /// <summary>Host: the axis holds this value until changed.</summary>
        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;

        /// <summary>Host: mouse button 0 is held (or let go) from the next frame.</summary>
        public static void SetMouseButton(bool held) => _nextHeld = held;

        internal static void NextFrame()
        {
            _down.Clear();
            _down.UnionWith(_next);
            _next.Clear();
            _wasHeld = _held;
            _held = _nextHeld;
        }

        internal static void Clear()
        {
            _next.Clear();
            _down.Clear();
            _axes.Clear();
            _held = _wasHeld = _nextHeld = false;
            mousePosition = Vector3.zero;
        }

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        /// <summary>
        /// Only button 0 is ever held in this stub; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && _held;
        public static bool GetMouseButtonDown(int button) => button == 0 && _held && !_wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !_held && _wasHeld;
        /// <summary>
        /// Returns the host's value at once; Unity's input manager smooths keyboard axes over time.
        /// </summary>
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Random
    {
        static System.Random _random = new System.Random();

        public static void InitState(int seed) => _random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble never reaches 1, so this stub never returns the maximum, unlike Unity's float
        /// Range, whose maximum is inclusive.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Application
    {
        public static event System.Action quitting;
        /// <summary>
        /// Only raises quitting in this stub; Unity also shuts the player down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
        public static void LogWarning(object message) => System.Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => System.Console.WriteLine("Error: " + message);
    }

    /// <summary>The renderer is not rebuilt: each call writes what it would draw.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) => Debug.Log($"Gizmos: {color} cube at {center} size {size}");
        public static void DrawLine(Vector3 from, Vector3 to) => Debug.Log($"Gizmos: {color} line {from} to {to}");
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine._pendingScene = sceneBuildIndex;

        public static void LoadScene(string sceneName)
        {
            int index = Engine.SceneIndex(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' is not in the build settings");
                return;
            }
            LoadScene(index);
        }
    }
}
