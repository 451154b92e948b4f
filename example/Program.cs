// The start: does the engine's part when a user presses Play and then "LAN Host", then runs one frame
// per line of standard input (keys such as "I T Mouse0 Alpha1" and axes such as "Horizontal=1").
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

static class Program
{
    /// <summary>
    /// Each input line advances game time by this much, so 50 lines make one second.
    /// </summary>
    const float frame_time = 0.02f;

    static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;

        GameObject manager = new GameObject("Network Manager");
        manager.AddComponent<NetworkManagerHUD>();
        NetworkController controller = manager.AddComponent<NetworkController>();
        controller.playerPrefab = (GameObject)Resources.Load("Players/Player");
        controller.StartHost();

        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            // Axes fall back to 0 on every line, so an axis value lasts only for the frame whose
            // line names it.
            Input.SetAxis("Horizontal", 0);
            Input.SetAxis("Vertical", 0);
            foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // A word with exactly one '=' sets an axis ("Horizontal=1" gives ["Horizontal",
                // "1"]); anything else must be a KeyCode name, so an unknown name or "A=1=2"
                // (three parts) makes Enum.Parse throw.
                string[] axis = word.Split('=');
                if (axis.Length == 2)
                    Input.SetAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
                else
                    Input.PressKey(Enum.Parse<KeyCode>(word));
            }
            Engine.Frame(frame_time);
        }

        Console.WriteLine("Screen:");
        GameObject canvas = GameObject.Find("Canvas(Clone)");
        if (canvas)
            print_active(canvas.transform, "  ");
        Player player = Player.local_player;
        if (player)
            Console.WriteLine(player.name + " at " + player.transform.position + ", health "
                              + player.health.current_value + " / " + player.health.max_value
                              + ", mana " + player.mana.current_value + " / " + player.mana.max_value);
    }

    /// <summary>
    /// Prints this transform even if it is inactive, then descends only into children whose
    /// activeSelf is true, adding two spaces of indent per level; an inactive child hides its whole
    /// subtree.
    /// </summary>
    static void print_active(Transform parent, string indent)
    {
        Console.WriteLine(indent + parent.name);
        for (int i = 0; i < parent.childCount; i++)
            if (parent.GetChild(i).gameObject.activeSelf)
                print_active(parent.GetChild(i), indent + "  ");
    }
}
