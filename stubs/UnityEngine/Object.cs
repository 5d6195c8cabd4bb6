// Stand-in for the Unity engine (not the engine): objects, game objects, components and their life cycle,
// keeping the engine rules that the game's scripts rely on. Written from what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Transforms here hold only a local offset and a rotation of their own, with no scale and no
    /// parent rotation, and every object gets the size fields of a RectTransform. Life-cycle
    /// messages reach the scripts through Engine.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b) {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj, float t = 0f) {
            if (!IsNull(obj)) {
                Engine.Destroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object obj) {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) {
                // The root of a child object is kept, whereas Unity's DontDestroyOnLoad only acts
                // on root objects and does nothing for a child.
                go.transform.root.gameObject.keep = true;
            }
        }

        public static Object FindObjectOfType(Type type) {
            foreach (GameObject go in Engine.world.ToArray()) {
                if (go.activeInHierarchy) {
                    Component c = go.GetComponent(type);
                    if (c != null) {
                        return c;
                    }
                }
            }
            return null;
        }

        public static Object Instantiate(Object original) {
            return Engine.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            return Engine.Clone(original, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        internal bool isPrefab;
        internal bool active = true;

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) {
            this.name = name;
            // Every game object gets a RectTransform here, where Unity gives a plain Transform to
            // objects outside the UI.
            components.Add(new RectTransform { gameObject = this });
            Engine.world.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy {
            get { return active && !isPrefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            if (active == value) {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) {
                Engine.Propagate(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) {
            Component c = Attach(type);
            if (activeInHierarchy) {
                Engine.Wake(c);
            }
            return c;
        }

        // Adds the component and the ones named by [RequireComponent] first, without waking them.
        internal Component Attach(Type type) {
            if (typeof(Transform).IsAssignableFrom(type)) {
                return transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                foreach (Type t in req.types) {
                    if (GetComponent(t) == null) {
                        AddComponent(t);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.seen.Add(type);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        // The object itself included, inactive ones left out.
        public T[] GetComponentsInChildren<T>() {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found) {
            if (!active) {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children) {
                child.gameObject.Collect(found);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public Animation animation { get { return GetComponent<Animation>(); } }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;

        public bool enabled {
            get { return isEnabled; }
            set {
                if (isEnabled == value) {
                    return;
                }
                isEnabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && gameObject.activeInHierarchy) {
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName, object value = null) {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }

        // Stops only the coroutines started by this name.
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, r => r.name == methodName); }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, r => r.it == routine); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this, r => !r.invoke); }

        // An invoke is no coroutine: it outlives StopAllCoroutines and deactivation, and ends on CancelInvoke or destroy.
        public void Invoke(string methodName, float time) { Engine.StartCoroutine(this, Invoked(methodName, time), null, true); }

        public void CancelInvoke() { Engine.StopCoroutines(this, r => r.invoke); }

        IEnumerator Invoked(string methodName, float time) {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;

        /// <summary>
        /// Each rotation is the object's own and is not composed with its parents', unlike Unity's
        /// world rotation.
        /// </summary>
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position {
            // Only the parents' offsets are added; Unity also applies the parents' rotation and
            // scale.
            get { return parentTransform != null ? parentTransform.position + localPosition : localPosition; }
            set { localPosition = parentTransform != null ? value - parentTransform.position : value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        internal Transform root { get { return parentTransform != null ? parentTransform.root : this; } }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays) {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (parentTransform != null) {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null) {
                newParent.children.Add(this);
            }
            if (worldPositionStays) {
                position = world;
            }
            if (was != gameObject.activeInHierarchy) {
                Engine.Propagate(gameObject, !was);
            }
        }

        public void SetAsLastSibling() {
            if (parentTransform != null) {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        Vector2 size;

        /// <summary>
        /// These are plain fields unrelated to sizeDelta, whereas in Unity setting them changes the
        /// size and sends OnRectTransformDimensionsChange.
        /// </summary>
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta {
            get { return size; }
            set {
                if (size != value) {
                    size = value;
                    foreach (MonoBehaviour mb in gameObject.components.OfType<MonoBehaviour>().ToArray()) {
                        if (mb.awoken && gameObject.activeInHierarchy) {
                            Engine.Send(mb, "OnRectTransformDimensionsChange");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The size is sizeDelta itself and anchors are ignored, while in Unity sizeDelta matches
        /// the rect size only when the anchors meet at one point.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y); } }

        // Bottom-left, top-left, top-right, bottom-right, from the position, size and pivot.
        public void GetWorldCorners(Vector3[] corners) {
            Vector3 p = position;
            float x = p.x - pivot.x * size.x, y = p.y - pivot.y * size.y;
            corners[0] = new Vector3(x, y, p.z);
            corners[1] = new Vector3(x, y + size.y, p.z);
            corners[2] = new Vector3(x + size.x, y + size.y, p.z);
            corners[3] = new Vector3(x + size.x, y, p.z);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        public RequireComponent(Type type) { types = new[] { type }; }

        public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}
