// A plain stand-in for the Unity engine: objects, components and transforms, as src/ calls them.
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Clones the object with its children and components into the running scene; public fields are
        /// copied, references inside the clone's hierarchy point at the clone's own parts.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Only public fields are copied here; Unity copies the serialized fields, which
            // include private ones marked SerializeField.
            var map = new Dictionary<object, object>();
            var copy = original.Clone(map, null);
            foreach (var (from, to) in map)
                foreach (var field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    var value = field.GetValue(from);
                    field.SetValue(to, value != null && map.TryGetValue(value, out var mapped) ? mapped : value);
                }
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(GameObject obj, float t = 0) => Engine.Later(t, () => Engine.Remove(obj));
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public string name;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        /// <summary>Makes an object in the running scene, as a scene's own objects are.</summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag in this stub; Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A tag that matches no object gives null; this stub also gives null for a tag that is not
        /// defined, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.Find(g => g.tag == tag && g.activeInHierarchy);

        internal GameObject Clone(Dictionary<object, object> map, Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            map[this] = copy;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.localAngle = transform.localAngle;
            map[transform] = copy.transform;
            foreach (var component in components.Where(c => c is not Transform))
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            foreach (var child in transform.children.ToArray())
                child.gameObject.Clone(map, copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        Transform parentTransform;
        internal float localAngle;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        /// <summary>Host side: sets the parent and keeps the local position, rotation and scale.</summary>
        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter instead keeps the world position and recomputes the local one,
            // so the same call can move an object here but not in Unity.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        float angle => localAngle + (parent?.angle ?? 0);
        internal Vector2 lossyScale => parent == null ? (Vector2)localScale : Vector2.Scale(parent.lossyScale, localScale);

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, angle);
            set => localAngle = value.eulerAngles.z - (parent?.angle ?? 0);
        }

        public Vector3 position
        {
            get
            {
                if (parent == null) return localPosition;
                Vector3 origin = parent.position;
                Vector2 offset = Rotate(Vector2.Scale(parent.lossyScale, localPosition), parent.angle);
                return new Vector3(origin.x + offset.x, origin.y + offset.y, origin.z + localPosition.z);
            }
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 origin = parent.position;
                Vector2 offset = Rotate(new Vector2(value.x - origin.x, value.y - origin.y), -parent.angle);
                Vector2 scale = parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, value.z - origin.z);
            }
        }

        public Vector3 up => Rotate(Vector2.up, angle);
        public Vector3 right => Rotate(Vector2.right, angle);

        public Transform Find(string name) => children.Find(c => c.gameObject.name == name);

        static Vector2 Rotate(Vector2 v, float degrees)
        {
            double a = degrees * Math.PI / 180;
            float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }
    }

    /// <summary>Its messages (Start, FixedUpdate, Update, LateUpdate, OnRenderObject, OnTrigger*2D) are found by
    /// name and called by the frame loop in Engine.</summary>
    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) =>
            Engine.Later(time, () => { if (Engine.scene.Contains(gameObject)) Send(methodName); });

        internal void Send(string message, params object[] args)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, args.Length == 0 ? null : args);
        }
    }

    public class Animator : Component
    {
        readonly Dictionary<string, object> parameters = new();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
    }

    public class SpriteRenderer : Component
    {
        public Vector2 size;
        public Color color = new Color(1, 1, 1);
    }
}
