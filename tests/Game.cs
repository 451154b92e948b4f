/*
 * Builds a fresh hosted game for each test and gives tests small drivers: running frames, pressing
 * keys, spawning networked prefabs, making pointer events and reading or writing fields by name.
 * Each test calls start first. It clears the shared error and player lists, resets the engine,
 * starts a host, runs one frame and returns Player.local_player.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

/// <summary>
/// Starts the game as the example does (host started, local player spawned with its GUI) and drives it.
/// </summary>
static class Game
{
    /// <summary>
    /// Holds the text of every Error or Exception log message, for tests to assert on; start
    /// empties it so each test sees only its own errors.
    /// </summary>
    public static readonly System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();

    static Game()
    {
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); };
    }

    public static Player start()
    {
        errors.Clear();
        Engine.Reset();
        NetworkController.players.Clear();
        GameObject manager = new GameObject("Network Manager");
        manager.AddComponent<NetworkManagerHUD>();
        NetworkController controller = manager.AddComponent<NetworkController>();
        controller.playerPrefab = (GameObject)Resources.Load("Players/Player");
        controller.StartHost();
        frames(1);
        return Player.local_player;
    }

    public static void frames(int count, float delta_time = 0.02f)
    {
        // Each call to Engine.Frame gets the same delta_time, so frames(50) advances 50 × 0.02 = 1
        // second.
        for (int i = 0; i < count; i++)
            Engine.Frame(delta_time);
    }

    public static void press(KeyCode key)
    {
        Input.PressKey(key);
        frames(1);
    }

    public static GameObject spawn(string path, Vector3 position)
    {
        GameObject spawned = (GameObject)Object.Instantiate(Resources.Load(path), position, Quaternion.identity);
        NetworkServer.Spawn(spawned);
        return spawned;
    }

    public static PointerEventData pointer(GameObject dragged = null)
    {
        // Drop handlers read pointerDrag as the source of the drag, so passing a slot's object
        // makes the event look like a drag from that slot.
        return new PointerEventData(null) { pointerDrag = dragged };
    }

    public static T get<T>(object target, string name) { return (T)field(target, name).GetValue(target); }
    public static void set(object target, string name, object value) { field(target, name).SetValue(target, value); }

    /// <summary>
    /// Searches the runtime type, then each base type, using DeclaredOnly so private fields of base
    /// classes are found as well; an unknown name runs past object, leaves t null and throws.
    /// </summary>
    static FieldInfo field(object target, string name)
    {
        for (System.Type t = target.GetType(); ; t = t.BaseType)
            if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo found)
                return found;
    }
}
