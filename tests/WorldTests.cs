/*
 * Checks world objects and windows around the hosted game: artifact pickup and the ending, area
 * name triggers, the clock, and window dragging and closing. It also covers disconnect and quit,
 * the tutorial button, animation callbacks, the id registries and the UI scaler. Trigger objects
 * are built in place with a trigger collider and the component under test. Their private fields
 * are set by name through Game.set before frames run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Creates a bare object at position with a trigger BoxCollider2D so the player can enter it,
    /// then adds T and returns it.
    /// </summary>
    static T place<T>(string name, Vector3 position) where T : Component
    {
        GameObject placed = new GameObject(name);
        placed.transform.position = position;
        placed.AddComponent<BoxCollider2D>().isTrigger = true;
        return placed.AddComponent<T>();
    }

    [Fact]
    public void three_artifacts_open_the_ending()
    {
        Player player = Game.start();
        // A second player is spawned far away; the artifact at the origin is expected to raise it
        // to 1 while the local player goes from 2 to 3.
        Player other = Game.spawn("Players/Player", new Vector3(-9, 0)).GetComponent<Player>();
        player.artifacts_collected = 2;
        GameObject artifact = Game.spawn("Items/World Item", Vector3.zero);
        artifact.GetComponent<WorldItem>().id = Resources.Load<Item>("Items/Artifact").id;
        Game.frames(1);
        Assert.Equal((3, 1), (player.artifacts_collected, other.artifacts_collected));

        EndGameChecker end = place<EndGameChecker>("End", new Vector3(5, 0));
        // The Animator starts disabled so the test can see the checker enable it.
        end.gameObject.AddComponent<Animator>().enabled = false;
        Game.set(end, "derp_clip", Resources.Load("Sounds/Ending"));
        player.transform.position = new Vector3(5, 0);
        Game.frames(1);
        AudioSource music = Camera.main.GetComponent<AudioSource>();
        // Reaching the checker with three artifacts is expected to disable the player, play the
        // ending clip on the camera and disable the camera's script. The camera stays over the
        // checker at z -10.
        Assert.Equal((false, true, true), (player.enabled, music.isPlaying, end.GetComponent<Animator>().enabled));
        Assert.Equal(Resources.Load("Sounds/Ending"), music.clip);
        Assert.False(Camera.main.GetComponent<MonoBehaviour>().enabled);
        Assert.Equal(new Vector3(5, 0, -10), Camera.main.transform.position);
        // derp is expected to open the win window.
        end.derp();
        Assert.True(player.win_window.activeSelf);
    }

    [Fact]
    public void entering_an_area_shows_its_name_once()
    {
        Player player = Game.start();
        Game.set(place<NewAreaTrigger>("Forest", new Vector3(5, 0)), "area_name", "Forest");
        Game.set(place<NewAreaTrigger>("Cave", new Vector3(10, 0)), "area_name", "Cave");
        UnityEngine.UI.Text[] shown = null;
        // The player visits Forest, then Cave, then the start, then Cave again. Texts are captured
        // on the first Cave visit, and the last check requires them to be the only Name texts, so
        // the second visit adds none.
        foreach (float x in new float[] { 5, 10, 0, 10 })
        {
            player.transform.position = new Vector3(x, 0);
            Game.frames(1);
            shown = shown ?? (x == 10 ? GameObject.Find("Canvas(Clone)/Area Indicator(Clone)").GetComponentsInChildren<UnityEngine.UI.Text>() : null);
        }
        Assert.Equal("Cave", shown.Single().text);
        Assert.Equal(shown, GameObject.Find("Canvas(Clone)").GetComponentsInChildren<UnityEngine.UI.Text>().Where(t => t.name == "Name"));
    }

    [Fact]
    public void the_clock_runs_from_8_to_final()
    {
        Game.start();
        new GameObject("Time").AddComponent<TimeOfDayController>();
        UnityEngine.UI.Text clock = GameObject.Find("Canvas(Clone)/Time Of Day(Clone)").GetComponent<UnityEngine.UI.Text>();
        // Deltas of 1, 660 and 540 s, 1201 s in all: the clock is expected at 8:0, then 8:11 after
        // 661 s, then Final.
        Game.frames(1, 1);
        Assert.Equal("8:0", clock.text);
        Game.frames(1, 660);
        Assert.Equal("8:11", clock.text);
        Game.frames(1, 540);
        Assert.Equal("Final", clock.text);
    }

    [Fact]
    public void windows_close_move_and_swap_content()
    {
        Player player = Game.start();
        Window window = place<Window>("Window", Vector3.zero);
        Game.set(window, "esc_closes", true);
        GameObject content = new GameObject("Content");
        Input.mousePosition = new Vector3(100, 100);
        // The pointer moves from (100, 100) to (130, 120) between begin and drag, so the window is
        // expected to move by (30, 20) from the origin.
        window.OnBeginDrag(Game.pointer());
        Input.mousePosition = new Vector3(130, 120);
        window.OnDrag(Game.pointer());
        Assert.Equal(new Vector3(30, 20), window.transform.position);

        window.open_window_content(content);
        window.close_window_content();
        Assert.False(content.activeSelf);
        Game.press(KeyCode.I);
        // Closing by path works on the open inventory, and a path that finds nothing must log no
        // error.
        window.close_window("Canvas(Clone)/Inventory(Clone)");
        window.close_window("Canvas(Clone)/Nothing");
        Assert.False(player.inventory.gameObject.activeSelf);
        Assert.Empty(Game.errors);
        // Escape closes the window because esc_closes is set, and the death window stays closed.
        Game.press(KeyCode.Escape);
        Assert.False(window.gameObject.activeSelf);
        Assert.False(player.death_window.activeSelf);
    }

    [Fact]
    public void disconnect_goes_to_the_main_menu_and_quit_ends()
    {
        Game.start();
        NetworkManagerHUD hud = NetworkManager.singleton.GetComponent<NetworkManagerHUD>();
        Window window = place<Window>("Window", Vector3.zero);
        // Disconnecting is expected to stop the server, empty the player list, load Main Menu and
        // hide the HUD. The HUD is gone a frame later and stays hidden after another scene loads.
        window.dissconnect_callback();
        Assert.Equal((false, 0), (NetworkServer.active, NetworkController.players.Count));
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.False(hud.showGUI);
        Game.frames(1);
        Assert.False(hud);
        SceneManager.LoadScene("Forest");
        Assert.False(hud.showGUI);

        bool quit = false;
        // The quitting event shows that quit_app_callback asks the application to quit.
        Application.quitting += () => quit = true;
        new GameObject("Menu").AddComponent<Window>().quit_app_callback();
        Assert.True(quit);
    }

    [Fact]
    public void the_tutorial_button_toggles_the_tutorial()
    {
        Game.start();
        DeleteMe button = Object.FindObjectsOfType<DeleteMe>().Single();
        button.toggle_window();
        Assert.True(DeleteMe.tutorial_window.activeSelf);
        button.toggle_window();
        Assert.False(DeleteMe.tutorial_window.activeSelf);
    }

    [Fact]
    public void animation_callbacks_remove_their_object()
    {
        Game.start();
        GameObject networked = Game.spawn("Items/Sword Swing", Vector3.zero);
        // The netId is read before the destroy so ClientScene can be checked for it afterwards.
        NetworkInstanceId id = networked.GetComponent<AnimatorCallbacks>().netId;
        networked.GetComponent<AnimatorCallbacks>().network_destroy_self();
        Assert.Null(ClientScene.FindLocalObject(id));
        AnimatorCallbacksNorm local = new GameObject("Effect").AddComponent<AnimatorCallbacksNorm>();
        // destroy_self takes effect after a frame, when both objects must read as destroyed.
        local.destroy_self();
        Game.frames(1);
        Assert.False(networked || local.gameObject);
    }

    [Fact]
    public void registries_find_items_and_skills_by_id_and_unknown_ids_disconnect_all()
    {
        Game.start();
        Item.look_up(Resources.Load<Item>("Items/Sword").id, out Item sword);
        Skill.world_skill_lookup(Resources.Load<Skill>("Skills/Fireball").id, out Object fireball);
        Assert.Equal((Resources.Load("Items/Sword"), Resources.Load("Skills/Fireball Object")), (sword, fireball));

        // An unknown id yields null, logs an error and leaves no server connections. The skill
        // lookup logs its own error, and these two messages must be the only errors.
        Item.look_up(99, out Item missing);
        Assert.Null(missing);
        Assert.Empty(NetworkServer.connections);
        Skill.world_skill_lookup(99, out Object missing_skill);
        Assert.Equal(new[] { "Could not load item, item id: 99", "Could not load skill prefab, skill id: 99" }, Game.errors);
    }

    [Fact]
    public void the_ui_scaler_leaves_only_ui_elements()
    {
        Game.start();
        // One object lacks a RectTransform and one has it; after a frame the scaler is expected to
        // have removed itself only from the plain object.
        LabUIScalar plain = new GameObject("Plain").AddComponent<LabUIScalar>();
        GameObject ui = new GameObject("UI");
        ui.AddComponent<RectTransform>();
        ui.AddComponent<LabUIScalar>();
        Game.frames(1);
        Assert.False(plain);
        Assert.True(ui.GetComponent<LabUIScalar>());
    }
}
