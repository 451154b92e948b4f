/*
 * Builds the local player's HUD. The constructor loads fourteen GUI prefabs through
 * GameController.load_object, and setup_gui instantiates them, mostly under one new canvas. It
 * then writes the created components into Player.local_player, so setup_gui needs local_player
 * already assigned, as OnStartLocalPlayer does before calling it. The copies keep Unity's
 * "(Clone)" name suffix, which Player and TimeOfDayController rely on when they find the canvas,
 * area indicator and time display by path.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// This class will instantiate a shit ton of gui element objects and assign them to a player
/// </summary>
public class PlayerGuiSetup
{
    UnityEngine.Object canvas = null;
    UnityEngine.Object inventory = null;
    UnityEngine.Object skill_tree = null;
    UnityEngine.Object camera = null;
    UnityEngine.Object skill_bar = null;
    UnityEngine.Object health_bar = null;
    UnityEngine.Object mana_bar = null;
    UnityEngine.Object time_indicator = null;
    UnityEngine.Object level_and_expbar = null;
    UnityEngine.Object tutorial = null;
    UnityEngine.Object tutorial_button = null;
    UnityEngine.Object death_window = null;
    UnityEngine.Object win_window = null;
    UnityEngine.Object status_effect_parent = null;

    /// <summary>
    /// Loading happens once per instance, so a second PlayerGuiSetup reloads every prefab.
    /// </summary>
    public PlayerGuiSetup()
    {
        canvas = GameController.load_object("Players/Player GUI/Canvas");
        inventory = GameController.load_object("Players/Player GUI/Inventory");
        skill_tree = GameController.load_object("Players/Player GUI/Skill Tree");
        camera = GameController.load_object("Players/Player GUI/Main Camera");
        skill_bar = GameController.load_object("Players/Player GUI/Skill Bar");
        health_bar = GameController.load_object("Players/Player GUI/Health Bar");
        mana_bar = GameController.load_object("Players/Player GUI/Mana Bar");
        time_indicator = GameController.load_object("Players/Player GUI/Time Of Day");
        level_and_expbar = GameController.load_object("Players/Player GUI/Level And Expbar");
        tutorial = GameController.load_object("Players/Player GUI/Tutorial");
        tutorial_button = GameController.load_object("Players/Player GUI/Tutorial Button");
        death_window = GameController.load_object("Players/Player GUI/Death Window");
        win_window = GameController.load_object("Players/Player GUI/Win Window");
        status_effect_parent = GameController.load_object("Players/Player GUI/Status Effect Parent");
        
        Debug.Log("Player GUI objects loaded sucsessfully");
    }

    public void setup_gui()
    {
        // The canvas is created first so that each panel can be parented to it.
        GameObject new_canvas = (GameObject)UnityEngine.Object.Instantiate(canvas);
        UnityEngine.Object.Instantiate(skill_bar, new_canvas.transform);
        GameObject new_inventory = (GameObject)UnityEngine.Object.Instantiate(inventory, new_canvas.transform);
        GameObject new_skill_tree = (GameObject)UnityEngine.Object.Instantiate(skill_tree, new_canvas.transform);
        GameObject new_health_bar = (GameObject)UnityEngine.Object.Instantiate(health_bar, new_canvas.transform);
        GameObject new_mana_bar = (GameObject)UnityEngine.Object.Instantiate(mana_bar, new_canvas.transform);
        UnityEngine.Object.Instantiate(time_indicator, new_canvas.transform);
        GameObject new_expbar = (GameObject)UnityEngine.Object.Instantiate(level_and_expbar, new_canvas.transform);
        // The camera is instantiated at the scene root, not under the canvas.
        UnityEngine.Object.Instantiate(camera);
        UnityEngine.Object.Instantiate(tutorial_button, new_canvas.transform);
        // The tutorial window is handed to the static DeleteMe.tutorial_window rather than to the
        // player.
        DeleteMe.tutorial_window = (GameObject)UnityEngine.Object.Instantiate(tutorial, new_canvas.transform);
        GameObject new_death_window = (GameObject)UnityEngine.Object.Instantiate(death_window, new_canvas.transform);
        GameObject new_win_window = (GameObject)UnityEngine.Object.Instantiate(win_window, new_canvas.transform);
        GameObject new_status_parent = (GameObject)UnityEngine.Object.Instantiate(status_effect_parent, new_canvas.transform);

        // Replaces the player's own fields, so anything read from them before this point refers to
        // the old objects.
        Player.local_player.inventory = new_inventory.GetComponent<Inventory>();
        Player.local_player.skill_tree = new_skill_tree;
        // Each bar gets a value of 100 and the first Image in its hierarchy, which includes the
        // prefab's root object if that has an Image.
        Player.local_player.health = new GuiBar(100, new_health_bar.GetComponentsInChildren<Image>()[0], null);
        Player.local_player.mana = new GuiBar(100, new_mana_bar.GetComponentsInChildren<Image>()[0], null);
        // Index 1 takes the second Image in the level bar hierarchy, so that prefab needs at least
        // two Images. The Text found next is where Player writes "Level: n".
        Player.local_player.current_exp_gui = new_expbar.GetComponentsInChildren<Image>()[1];
        Player.local_player.player_level_gui = new_expbar.GetComponentInChildren<Text>();
        Player.local_player.death_window = new_death_window;
        Player.local_player.win_window = new_win_window;
        Player.local_player.status_gui_parent = new_status_parent;

        Debug.Log("Player GUI objects setup sucsessfully");
    }
}
