/*
 * Static helpers shared across the game: loading a resource with an editor pause on failure,
 * rolling a percent chance, quitting, and switching scenes by name.
 */
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System;

public static class GameController {
    public static UnityEngine.Object load_object(string path) {
        UnityEngine.Object obj = Resources.Load(path);
        if (!obj) {
            Debug.LogError("Failed to load object at: " + path);
            // Pauses the editor so a bad path is noticed; the null result is still returned.
            Debug.Break();
        }
        return obj;
    }
    public static bool check_effect_chance(float proc_chance) {
        // proc_chance is a percentage: with 25, rolls of 1 through 25 pass.
        return Random.Range(1, 100) <= proc_chance;
    }
    public static void quit_app() {
        Application.Quit();
    }
    public static void change_scenes(string scene_name) {
        SceneManager.LoadScene(scene_name);
    }
}
