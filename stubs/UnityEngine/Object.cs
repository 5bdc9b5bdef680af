// Stand-in for the Unity engine's object model (Object, GameObject, components, ScriptableObject,
// the inspector attributes). Plain: only what the game's scripts, the start and the tests call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        // As in Unity, a destroyed object compares equal to null and is false.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Gives only the name, unlike Unity, which appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>
        /// The original is passed on only as a GameObject and the result is cast back from a
        /// GameObject. Unity also takes a component and returns the copy's matching component.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            GameObject copy = Engine.Clone(original as GameObject);
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return copy as T;
        }

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target)._keep = true;
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Active<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => Engine.Active<T>().FirstOrDefault();
        public static T FindAnyObjectByType<T>() where T : Object => Engine.Active<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal List<Component> _components = new List<Component>();
        internal bool _keep;
        public Transform transform;
        public int layer;
        public bool activeSelf { get; private set; } = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Engine.Register(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            Engine.Wake(this);
            return component;
        }

        T Attach<T>(T component) where T : Component
        {
            component._gameObject = this;
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A path with slashes is matched as a plain name here, unlike Unity, which walks the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.Active<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken, _started;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public class SerializeField : System.Attribute { }
    public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : System.Attribute { public TooltipAttribute(string tooltip) { } }
    public class CreateAssetMenuAttribute : System.Attribute { public string fileName; public string menuName; }
}
