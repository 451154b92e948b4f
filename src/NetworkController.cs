/*
 * Extends Unity's NetworkManager to center its HUD, toggle the HUD on every active-scene change,
 * and destroy itself when the "Main Menu" scene becomes active. dissconnect_player tears the
 * session down: it drops all connections, clears the shared players list, shuts networking down
 * and loads the menu, which in turn triggers that self-destruction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class NetworkController: NetworkManager {
    bool gui_showing = true;
    UnityAction<Scene, Scene> on_scene_changed;
    public static List<GameObject> players = new List<GameObject>();

    void Start() {
        NetworkManagerHUD net_hud = GetComponent<NetworkManagerHUD>();
        // Offsets place the HUD near screen center: on a 1920x1080 screen, x 850 and y 390.
        net_hud.offsetY = Screen.height / 2 - 150;
        net_hud.offsetX = Screen.width / 2 - 110;
        on_scene_changed = (arg0, arg1) => {
            // Flips on every change: the first scene change hides the HUD, the next shows it
            // again.
            gui_showing = !gui_showing;
            net_hud.showGUI = gui_showing;
            if (arg1.name == "Main Menu")
                Destroy(gameObject);
        };
        SceneManager.activeSceneChanged += on_scene_changed;
    }

    void OnDestroy() {
        // Unsubscribes the same delegate instance so the static scene event stops calling this
        // destroyed object.
        SceneManager.activeSceneChanged -= on_scene_changed;
    }

    /// <summary>
    /// Empty override, so the base connect handling is not run.
    /// </summary>
    public override void OnServerConnect(NetworkConnection connection) {
    }
    public override void OnServerDisconnect(NetworkConnection connection) {
        base.OnServerDisconnect(connection);
    }
    void OnPlayerDisconnected(NetworkPlayer player) {
        Debug.Log("On player Disconnected Ran");
    }
    void OnPlayerConnected() {
        Debug.Log("On player Connected Ran");
    }
    public static void dissconnect_player() {
        NetworkServer.DisconnectAll();
        players.Clear();
        // The manager no longer survives scene loads, so it can go away with the menu load below.
        NetworkManager.singleton.dontDestroyOnLoad = false;
        NetworkManager.Shutdown();
        GameController.change_scenes("Main Menu");
    }
}
