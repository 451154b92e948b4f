// Stand-in for the Unity engine: the scene, Instantiate's cloning, messages and the frame that the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Networking;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object target, float time)> pending_destroys = new List<(Object, float)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Runs one frame: SyncVar hooks, Start, physics, Update, coroutines, LateUpdate, OnGUI, then
        /// the destroys that are due.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (NetworkBehaviour behaviour in behaviours().OfType<NetworkBehaviour>())
                behaviour.run_hooks();
            foreach (MonoBehaviour behaviour in behaviours())
            {
                if (!behaviour.started && behaviour.awoken && live(behaviour))
                {
                    behaviour.started = true;
                    behaviour.send("Start");
                }
            }
            Physics2D.step(deltaTime);
            send_all("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(coroutine);
                else if (coroutine.resume_time <= Time.time)
                    step(coroutine);
            }
            send_all("LateUpdate");
            GUI.boxes.Clear();
            // OnGUI is sent once per frame here; Unity sends it once per GUI event, so at least
            // twice a frame, for layout and for repaint.
            send_all("OnGUI");
            foreach (var due in pending_destroys.Where(d => d.time <= Time.time).ToArray())
            {
                pending_destroys.Remove(due);
                destroy_now(due.target);
            }
            Input.end_frame();
        }

        /// <summary>
        /// Empties the scene, the network and the input, as a fresh start of the player would.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject game_object in objects.ToArray())
                game_object.destroyed = true;
            objects.Clear();
            pending_destroys.Clear();
            coroutines.Clear();
            Physics2D.contacts.Clear();
            NetworkServer.Shutdown();
            NetworkServer.next_net_id = 1;
            NetworkManager.singleton = null;
            Input.clear();
            Time.time = 0;
            GUI.boxes.Clear();
            SceneManagement.SceneManager.reset();
        }

        static bool live(MonoBehaviour behaviour) { return behaviour && behaviour.isActiveAndEnabled; }

        static IEnumerable<MonoBehaviour> behaviours()
        {
            return objects.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray());
        }

        static void send_all(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours())
                if (behaviour.started && live(behaviour))
                    behaviour.send(message);
        }

        internal static void send(object target, string message, object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance
                                         | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(type, message)] = method;
            }
            if (method == null || method.GetParameters().Length != args.Length)
                return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine start_coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            step(coroutine);
            return coroutine;
        }

        static void step(Coroutine coroutine)
        {
            // Any yielded value other than WaitForSeconds, including a Coroutine returned by
            // StartCoroutine, resumes the routine on the next frame here; Unity would wait until
            // that nested coroutine finishes.
            if (!coroutine.routine.MoveNext())
                coroutines.Remove(coroutine);
            else if (coroutine.routine.Current is WaitForSeconds wait)
                coroutine.resume_time = Time.time + wait.seconds;
            else
                coroutine.resume_time = Time.time;
        }

        internal static void activation(GameObject game_object, bool active)
        {
            foreach (MonoBehaviour behaviour in game_object.components.OfType<MonoBehaviour>().ToArray())
            {
                if (active)
                    behaviour.wake();
                else if (behaviour.awoken && behaviour.enabled)
                    behaviour.send("OnDisable");
            }
            foreach (Transform child in game_object.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    activation(child.gameObject, active);
        }

        internal static void destroy_now(Object target)
        {
            if (!target)
                return;
            if (target is GameObject game_object)
            {
                foreach (Transform child in game_object.transform.children.ToArray())
                    destroy_now(child.gameObject);
                foreach (Component component in game_object.components.ToArray())
                    destroy_now(component);
                if (game_object.transform.parent)
                    game_object.transform.parent.children.Remove(game_object.transform);
                objects.Remove(game_object);
                NetworkServer.spawned.Remove(game_object.net_id);
            }
            else if (target is Component component)
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                        behaviour.send("OnDisable");
                    behaviour.send("OnDestroy");
                }
                component.gameObject.components.Remove(component);
            }
            target.destroyed = true;
        }

        /// <summary>
        /// Instantiate: copies the whole hierarchy with its serialized fields, points references inside
        /// it at the copies, puts it in the scene and wakes it.
        /// </summary>
        internal static Object clone(Object original, Transform parent, Vector3? position)
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = copy_tree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    copy_fields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position ?? (parent ? parent.position : Vector3.zero) + source.transform.localPosition;
            copy.transform.SetParent(parent);
            if (copy.activeInHierarchy)
                activation(copy, true);
            return map[original];
        }

        static GameObject copy_tree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, true) { tag = source.tag };
            copy.set_active_quietly(source.activeSelf);
            map[source] = copy;
            foreach (Component component in source.components)
            {
                Component new_component;
                if (component is Transform)
                {
                    if (component is RectTransform)
                        copy.replace_transform(new RectTransform());
                    new_component = copy.transform;
                }
                else
                {
                    new_component = (Component)Activator.CreateInstance(component.GetType(), true);
                    new_component.game_object = copy;
                    copy.components.Add(new_component);
                }
                if (component is Behaviour behaviour)
                    ((Behaviour)new_component).set_enabled_quietly(behaviour.enabled);
                map[component] = new_component;
            }
            copy.transform.position = source.transform.position;
            copy.transform.right = source.transform.right;
            foreach (Transform child in source.transform.children)
                copy_tree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        static void copy_fields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in serialized_fields(from.GetType()))
                field.SetValue(to, remap(field.GetValue(from), map));
        }

        internal static IEnumerable<FieldInfo> serialized_fields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance
                                                        | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Readonly fields and fields of types Unity does not serialize, such as a
                    // Dictionary, are copied here too, and remap hands such a value back
                    // unchanged, so the clone shares the original's instance; in Unity the clone
                    // would keep its own initial value.
                    if (field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute)) || field.IsDefined(typeof(SerializeField)))
                        yield return field;
                }
            }
        }

        /// <summary>
        /// A class of the game's own marked [Serializable]: a serialized field of it is never null,
        /// and each copy of its holder gets its own instance.
        /// </summary>
        internal static bool serializable_class(Type type)
        {
            return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly
                   && !typeof(Object).IsAssignableFrom(type) && !typeof(IList).IsAssignableFrom(type);
        }

        static object remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            // A null field of such a class stays null in the copy here, where Unity gives the copy
            // a fresh instance.
            if (value != null && serializable_class(value.GetType()))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
                copy_fields(value, copy, map);
                return copy;
            }
            if (value is IList list && !(value is string))
            {
                IList copy = value is Array array
                    ? Array.CreateInstance(array.GetType().GetElementType(), array.Length)
                    : (IList)Activator.CreateInstance(value.GetType());
                for (int i = 0; i < list.Count; i++)
                {
                    if (copy.IsFixedSize)
                        copy[i] = remap(list[i], map);
                    else
                        copy.Add(remap(list[i], map));
                }
                return copy;
            }
            return value;
        }
    }
}
