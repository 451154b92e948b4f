// Stand-in for the Unity engine: its old networking layer, as one process that is server and client at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    public struct NetworkInstanceId
    {
        public uint Value { get; }
        public NetworkInstanceId(uint value) { Value = value; }
        public override string ToString() { return Value.ToString(); }
    }

    public class NetworkConnection
    {
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        static Dictionary<Type, (FieldInfo, string)[]> hooks = new Dictionary<Type, (FieldInfo, string)[]>();
        Dictionary<FieldInfo, object> synced = new Dictionary<FieldInfo, object>();

        /// <summary>
        /// True whenever the server runs, even for an object not yet spawned; in Unity it is true
        /// only for a spawned object on the server.
        /// </summary>
        public bool isServer { get { return NetworkServer.active; } }
        public bool isLocalPlayer { get { return gameObject.is_local_player; } }
        public NetworkInstanceId netId { get { return new NetworkInstanceId(gameObject.net_id); } }

        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }

        /// <summary>
        /// A hooked SyncVar that changed since the last frame gets its hook called with the new value
        /// while the field still holds the old one; the field then takes the new value.
        /// </summary>
        internal void run_hooks()
        {
            foreach (var (field, hook) in hooked_fields(GetType()))
            {
                object value = field.GetValue(this);
                if (synced.TryGetValue(field, out object old_value) && !Equals(old_value, value))
                {
                    field.SetValue(this, old_value);
                    send(hook, value);
                    // The new value is written back after the hook whatever the hook did; in
                    // Unity, on a client, a hook takes over the assignment, so a field whose hook
                    // does not set it keeps the old value.
                    field.SetValue(this, value);
                }
                synced[field] = value;
            }
        }

        static (FieldInfo, string)[] hooked_fields(Type type)
        {
            if (!hooks.TryGetValue(type, out var found))
            {
                List<(FieldInfo, string)> fields = new List<(FieldInfo, string)>();
                for (Type t = type; t != typeof(NetworkBehaviour); t = t.BaseType)
                    foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance
                                                            | BindingFlags.Public | BindingFlags.NonPublic))
                        if (field.GetCustomAttribute<SyncVarAttribute>()?.hook is string hook)
                            fields.Add((field, hook));
                hooks[type] = found = fields.ToArray();
            }
            return found;
        }
    }

    public static class NetworkServer
    {
        internal static uint next_net_id = 1;
        internal static Dictionary<uint, GameObject> spawned = new Dictionary<uint, GameObject>();

        public static bool active { get; private set; }
        public static List<NetworkConnection> connections { get; } = new List<NetworkConnection>();

        internal static void start()
        {
            active = true;
            connections.Add(new NetworkConnection());
        }

        public static void Spawn(GameObject obj)
        {
            obj.net_id = next_net_id++;
            spawned[obj.net_id] = obj;
            foreach (NetworkBehaviour behaviour in obj.GetComponents<NetworkBehaviour>())
            {
                behaviour.run_hooks();
                behaviour.OnStartClient();
            }
            if (obj.is_local_player)
                foreach (NetworkBehaviour behaviour in obj.GetComponents<NetworkBehaviour>())
                    behaviour.OnStartLocalPlayer();
        }

        /// <summary>Unspawns the object and removes it from the scene at once.</summary>
        public static void Destroy(GameObject obj) { Engine.destroy_now(obj); }

        public static void DisconnectAll() { connections.Clear(); }

        public static void Shutdown()
        {
            DisconnectAll();
            spawned.Clear();
            active = false;
        }
    }

    public static class ClientScene
    {
        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            return NetworkServer.spawned.TryGetValue(netId.Value, out GameObject found) ? found : null;
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public GameObject playerPrefab;
        public bool dontDestroyOnLoad = true;

        void Awake()
        {
            singleton = this;
            if (dontDestroyOnLoad)
                DontDestroyOnLoad(gameObject);
        }

        /// <summary>Starts the server and its local client, and spawns the local player.</summary>
        public void StartHost()
        {
            NetworkServer.start();
            OnServerConnect(NetworkServer.connections[0]);
            // The player is made and spawned inside StartHost here; Unity adds the host's player
            // later, after its local client connects and asks for one.
            GameObject player = (GameObject)Instantiate(playerPrefab);
            player.is_local_player = true;
            NetworkServer.Spawn(player);
        }

        /// <summary>Stops the client: here the host's own, whose connection to the server closes.</summary>
        public void StopClient() { NetworkServer.connections.Clear(); }

        /// <summary>Stops the host; the singleton stays.</summary>
        public static void Shutdown() { NetworkServer.Shutdown(); }

        public virtual void OnServerConnect(NetworkConnection conn) { }
        public virtual void OnServerDisconnect(NetworkConnection conn) { }
    }

    public class NetworkManagerHUD : MonoBehaviour
    {
        public int offsetX, offsetY;
        public bool showGUI = true;
    }
}
