// Stand-in for the Unity engine: objects, game objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int next_instance_id;
        int instance_id;
        internal bool destroyed;
        string object_name;

        public virtual string name { get { return object_name; } set { object_name = value; } }

        /// <summary>
        /// IDs are handed out lazily, numbered from 1 in the order GetInstanceID is first called;
        /// Unity gives every object its ID when it is created, and its IDs can be negative.
        /// </summary>
        public int GetInstanceID() { return instance_id != 0 ? instance_id : (instance_id = ++next_instance_id); }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool a_null = !a, b_null = !b;
            return a_null || b_null ? a_null && b_null : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return GetInstanceID(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return Engine.clone(original, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.clone(original, parent, null); }
        /// <summary>
        /// The rotation argument is ignored here, unlike Unity, which applies it to the copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.clone(original, null, position); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.clone(original, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.clone(original, parent, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.clone(original, null, position); }

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj)
                Engine.pending_destroys.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject game_object = target is Component c ? c.gameObject : (GameObject)target;
            // Marks the root of the target's hierarchy, so passing a child keeps its whole tree;
            // Unity applies DontDestroyOnLoad only to root objects and warns for a child.
            game_object.transform.root.gameObject.keep_on_load = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool in_scene, keep_on_load, is_local_player;
        internal uint net_id;
        bool active_self = true;
        Transform transform_component;

        public string tag = "Untagged";
        public Transform transform { get { return transform_component; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active_self; } }
        public bool activeInHierarchy
        {
            get { return active_self && (!transform.parent || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool in_scene)
        {
            this.name = name;
            replace_transform(new Transform());
            if (in_scene)
            {
                this.in_scene = true;
                Engine.objects.Add(this);
            }
        }

        internal void replace_transform(Transform new_transform)
        {
            if (transform_component)
            {
                new_transform.copy_place(transform_component);
                components.Remove(transform_component);
            }
            new_transform.game_object = this;
            components.Insert(0, new_transform);
            transform_component = new_transform;
        }

        internal void set_active_quietly(bool value) { active_self = value; }

        public void SetActive(bool value)
        {
            if (active_self == value)
                return;
            bool was_active = activeInHierarchy;
            active_self = value;
            if (in_scene && was_active != activeInHierarchy)
                Engine.activation(this, value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            if (component is Transform new_transform)
            {
                replace_transform(new_transform);
                return component;
            }
            component.game_object = this;
            components.Add(component);
            if (in_scene && activeInHierarchy && component is MonoBehaviour behaviour)
                behaviour.wake();
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            collect(found, includeInactive);
            return found.ToArray();
        }
        void collect<T>(List<T> found, bool include_inactive)
        {
            if (!include_inactive && !activeInHierarchy)
                return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
                child.gameObject.collect(found, include_inactive);
        }

        /// <summary>
        /// Finds an active object by name, or by a "Root/Child" path.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Leading slashes are trimmed and the first part may match any active object of that
            // name, child or root, so "/Canvas" also finds a child named Canvas; in Unity a
            // leading slash limits the search to root objects.
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject start in Engine.objects.Where(o => o.name == parts[0] && o.activeInHierarchy))
            {
                Transform current = start.transform;
                for (int i = 1; current && i < parts.Length; i++)
                    current = current.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeSelf);
                if (current)
                    return current.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject game_object;

        public GameObject gameObject { get { return game_object; } }
        public Transform transform { get { return game_object.transform; } }
        public string tag { get { return game_object.tag; } set { game_object.tag = value; } }
        public override string name { get { return game_object.name; } set { game_object.name = value; } }

        public T GetComponent<T>() { return game_object.GetComponent<T>(); }
        public Component GetComponent(Type type) { return game_object.GetComponent(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return game_object.GetComponentInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return game_object.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return game_object.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Transform : Component
    {
        Vector3 world_position;
        float angle;
        Transform parent_transform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get { return parent_transform; } set { SetParent(value); } }
        public Transform root { get { return parent_transform ? parent_transform.root : this; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return world_position; }
            set
            {
                Vector3 delta = value - world_position;
                world_position = value;
                foreach (Transform child in children)
                    child.position += delta;
            }
        }
        /// <summary>
        /// The offset from the parent is neither rotated nor scaled, where Unity's localPosition is
        /// in the parent's rotated and scaled space.
        /// </summary>
        public Vector3 localPosition
        {
            get { return parent ? position - parent.position : position; }
            set { position = (parent ? parent.position : Vector3.zero) + value; }
        }
        public Vector3 right
        {
            get { return new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0); }
            set { angle = Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg; }
        }
        public Vector3 up { get { return new Vector3(-right.y, right.x, 0); } }

        internal void copy_place(Transform other)
        {
            world_position = other.world_position;
            angle = other.angle;
            parent_transform = other.parent_transform;
            children = other.children;
            if (parent_transform)
                parent_transform.children[parent_transform.children.IndexOf(other)] = this;
            foreach (Transform child in children)
                child.parent_transform = this;
        }

        public void SetParent(Transform new_parent)
        {
            if (parent_transform)
                parent_transform.children.Remove(this);
            parent_transform = new_parent;
            if (new_parent)
                new_parent.children.Add(this);
        }

        public void Translate(Vector3 translation) { position += translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        /// <summary>
        /// Only z is used, as the single angle in degrees that right and up are built from; x and y
        /// are ignored, and turning a parent neither turns nor moves its children, unlike Unity.
        /// </summary>
        public void Rotate(float x, float y, float z) { angle += z; }
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        bool enabled_flag = true;

        public bool enabled
        {
            get { return enabled_flag; }
            set
            {
                if (enabled_flag == value)
                    return;
                enabled_flag = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
                    behaviour.send(value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return enabled_flag && gameObject.activeInHierarchy; } }
        internal void set_enabled_quietly(bool value) { enabled_flag = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.start_coroutine(this, routine); }

        internal void wake()
        {
            if (!awoken)
            {
                awoken = true;
                send("Awake");
            }
            if (enabled && !destroyed)
                send("OnEnable");
        }

        internal void send(string message, params object[] args) { Engine.send(this, message, args); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resume_time;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
