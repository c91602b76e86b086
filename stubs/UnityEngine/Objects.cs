// Stand-in for the object model of the Unity engine (UnityEngine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and the serialisation rules that AddComponent and Instantiate follow.
// Nothing is drawn; the life cycle itself is driven by PlayerLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o == null);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Gives the bare name here, while Unity's ToString adds the object's type in parentheses
        /// after the name.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, true);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        /// <summary>
        /// Copies the whole hierarchy of original: its objects, its components with their serialised
        /// fields, and every reference that points inside the copy pointed at its copy.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only a GameObject or a Component can be copied in this stub, and any other Object
            // gives this exception, while Unity also clones other objects such as a
            // ScriptableObject.
            if (source == null)
                throw new ArgumentException("The Object you want to instantiate is null.");

            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject copy = CloneHierarchy(source, map, pairs);
            foreach (var (from, to) in pairs)
                Serialization.CopyFields(from, to, map);
            copy.name = source.name + "(Clone)";

            Transform t = copy.transform;
            Vector3 worldPosition = source.transform.position;
            Quaternion worldRotation = source.transform.rotation;
            if (parent == null)
            {
                t.SetParent(null, false);
                t.position = worldPosition;
                t.rotation = worldRotation;
            }
            else if (worldPositionStays)
            {
                t.SetParent(parent, false);
                t.position = worldPosition;
                t.rotation = worldRotation;
            }
            else
            {
                t.SetParent(parent, false);
            }

            if (copy.activeInHierarchy && copy.inScene)
                PlayerLoop.Activate(copy);
            return (T)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, source.transform.GetType(), false);
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            pairs.Add((source.transform, copy.transform));
            foreach (Component component in source.components.Skip(1))
            {
                Component made = Serialization.Construct(component.GetType());
                made.gameObject = copy;
                copy.components.Add(made);
                map[component] = made;
                pairs.Add((component, made));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneHierarchy(child.gameObject, map, pairs);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>Destroys at the end of the frame; until then the object still answers as alive.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
                PlayerLoop.QueueDestroy(obj);
        }

        /// <summary>Keeps the root of the object (or of the component's object) through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Here the root of any object is marked to be kept, while Unity expects a root object
            // or a component on one and warns for others.
            if (go != null)
                go.transform.root.gameObject.keptOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool asset;
        [NonSerialized] internal bool keptOnLoad;

        public string tag = "Untagged";

        public GameObject(string name) : this(name, typeof(Transform), true) { }

        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform), true)
        {
            foreach (Type type in components)
                if (type != typeof(Transform) && type != typeof(RectTransform))
                    AddComponent(type);
        }

        internal GameObject(string name, Type transformType, bool inSceneRoot)
        {
            this.name = name;
            var transform = (Transform)Activator.CreateInstance(transformType);
            transform.gameObject = this;
            components.Add(transform);
            if (inSceneRoot)
                PlayerLoop.roots.Add(this);
        }

        public GameObject gameObject => this;

        public Transform transform => (Transform)components[0];

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>True while the object belongs to the running scene: not a kept asset, not destroyed.</summary>
        internal bool inScene
        {
            get
            {
                GameObject root = transform.root.gameObject;
                return !root.asset && !destroyed && PlayerLoop.roots.Contains(root);
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue)
                return;
            bool wasActive = activeInHierarchy;
            if (!value && wasActive && inScene)
                PlayerLoop.Deactivate(this);
            activeSelfValue = value;
            if (value && activeInHierarchy && inScene)
                PlayerLoop.Activate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds a component with its serialised fields as Unity leaves them, after the components its
        /// RequireComponent attributes name; it wakes at once on an object that is active in the scene.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
            {
                if (!(transform is RectTransform) && componentType == typeof(RectTransform))
                    transform.BecomeRect();
                return transform;
            }
            foreach (RequireComponent required in componentType.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(required.m_Type0) == null)
                    AddComponent(required.m_Type0);

            Component component = Serialization.Construct(componentType);
            Serialization.FillDefaults(component, 0);
            component.gameObject = this;
            components.Add(component);
            component.OnAdded();
            if (activeInHierarchy && inScene)
                PlayerLoop.Wake(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
                if (!component.destroyed && type.IsInstanceOfType(component))
                    return component;
            return null;
        }

        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();

        /// <summary>The first active object of the scene with that name.</summary>
        public static GameObject Find(string name)
        {
            // A name containing a slash is compared as a whole here, while Unity reads it as a
            // path through the hierarchy.
            return PlayerLoop.SceneObjects(false).FirstOrDefault(go => go.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined just finds nothing here, unlike Unity, which throws for an
            // undefined tag.
            return PlayerLoop.SceneObjects(false).FirstOrDefault(go => go.tag == tag);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectValue;
        [NonSerialized] internal bool awoken;

        public GameObject gameObject
        {
            get => gameObjectValue;
            internal set => gameObjectValue = value;
        }

        public Transform transform => gameObject?.transform;

        public override string name
        {
            get => gameObject?.name;
            set => gameObject.name = value;
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        /// <summary>Components of type T on active objects of this hierarchy, this object included.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            foreach (Component component in t.gameObject.components)
                if (component is T match && !component.destroyed)
                    found.Add(match);
            foreach (Transform child in t.children)
                Collect(child, found);
        }

        /// <summary>Called once the component sits on its object, before it wakes.</summary>
        internal virtual void OnAdded() { }

        /// <summary>Engine-side work when the component becomes enabled on an active object.</summary>
        internal virtual void OnEngineEnable() { }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (value == enabledValue)
                    return;
                bool live = gameObject != null && gameObject.activeInHierarchy && gameObject.inScene;
                if (!value && live)
                    PlayerLoop.Disable(this, false);
                enabledValue = value;
                if (value && live)
                    PlayerLoop.Wake(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        /// <summary>
        /// Starts even on an inactive object here and runs the routine to its first yield, while
        /// Unity refuses with an error when the object is inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }
    }

    public static class Debug
    {
        /// <summary>What the scripts threw, for the start to print.</summary>
        public static readonly List<string> messages = new List<string>();

        /// <summary>
        /// Keeps the text in messages instead of printing it to the console as Unity does.
        /// </summary>
        public static void LogException(Exception exception) => messages.Add("exception: " + exception);
    }

    /// <summary>
    /// Unity's serialisation rules as the scripts meet them: which fields a component keeps, how a
    /// new component's fields are filled, and how Instantiate copies them.
    /// </summary>
    internal static class Serialization
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Component Construct(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return (Component)Activator.CreateInstance(type, true);
            return (Component)RuntimeHelpers.GetUninitializedObject(type);
        }

        static bool IsSerializable(Type t, bool element = false)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (!element && t.IsArray && t.GetArrayRank() == 1)
                return IsSerializable(t.GetElementType(), true);
            if (!element && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0], true);
            return !t.IsGenericType && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>The fields a copy takes: all of an engine type's own, and Unity's serialised ones of a script.</summary>
        static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly)
                        continue;
                    if (t.Assembly == engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType)))
                        yield return f;
                }
            }
        }

        /// <summary>Serialised lists start empty and serialisable classes as new instances, as Unity leaves them.</summary>
        internal static void FillDefaults(object target, int depth)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in CopiedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(target) != null || !IsSerializable(t) || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                    continue;
                if (t.IsArray)
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType)
                    f.SetValue(target, Activator.CreateInstance(t));
                else
                {
                    object made = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
                    FillDefaults(made, depth + 1);
                    f.SetValue(target, made);
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in CopiedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                        newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type t = value.GetType();
            if (t.IsValueType)
                return value;
            object made = RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, made, map);
            return made;
        }
    }
}
