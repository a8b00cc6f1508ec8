// Stand-in for Unity's engine (Object, GameObject, components), not Unity: just enough for the game's scripts to run.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool Destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : _name; }
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.Destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name, while Unity's ToString adds the type in brackets, for example
        /// "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, position, rotation);

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Live.Where(o => o.activeInHierarchy).SelectMany(o => o.Components).OfType<T>().FirstOrDefault();

        public static void DontDestroyOnLoad(Object target) => Engine.KeptOnLoad.Add(target);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool ActiveSelf = true;
        internal bool IsPrefab;
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Components.Add(transform);
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => ActiveSelf;
        public bool activeInHierarchy => ActiveSelf && !Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool InScene
        {
            get
            {
                var root = transform;
                while (root.parent != null) root = root.parent;
                return !Destroyed && !root.gameObject.IsPrefab;
            }
        }

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.Children.ToList().SelectMany(c => c.gameObject.Tree()));

        /// <summary>
        /// A plain string comparison, so a tag that was never defined simply gives false; Unity
        /// reports an undefined tag as an error.
        /// </summary>
        public bool CompareTag(string value) => tag == value;

        public void SetActive(bool value)
        {
            ActiveSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>() => Tree().Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<T>()).ToArray();
        public void SendMessage(string methodName, object value) => Engine.Message(this, methodName, value, false);
        public static GameObject Find(string name) => Engine.Live.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string value) => gameObject.CompareTag(value);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Enabled, Started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Done = true;
        }

        public void StopAllCoroutines() => Engine.StopAll(this);
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform GetChild(int index) => Children[index];

        public Vector3 position
        {
            // Parent scale is left out of both directions here. Unity also multiplies
            // localPosition by each parent's scale, so the results differ once any parent's
            // localScale is not one. For example, with a parent at the origin scaled by 2 and a
            // localPosition of (1, 0, 0), Unity puts the child at (2, 0, 0), but this gives (1, 0,
            // 0).
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        /// <summary>
        /// Reparents, keeping the world position and rotation.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            _parent?.Children.Remove(this);
            _parent = newParent;
            newParent?.Children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
            Engine.Refresh(gameObject);
        }

        public void SetPositionAndRotation(Vector3 newPosition, Quaternion newRotation)
        {
            position = newPosition;
            rotation = newRotation;
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        internal Vector2 LossyScale => _parent == null
            ? new Vector2(localScale.x, localScale.y)
            : new Vector2(localScale.x * _parent.LossyScale.x, localScale.y * _parent.LossyScale.y);
    }
}
