/*
 * Keeps a server-side clock in seconds and syncs it as text, which each instance writes into the
 * local time display every frame.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Time of day controller class for timed events and such
/// </summary>
public class TimeOfDayController : NetworkBehaviour
{
    [SyncVar]
    public string time_of_day;

    [SerializeField]
    float time = 28800;

    void Update ()
    {
        if (!isServer)
            return;

        time += Time.deltaTime;
        // Starting at 28800 seconds this shows 8:0, with minutes not zero-padded. From 30000
        // seconds the text becomes Final.
        time_of_day = (int)((time / 60 / 60) % 60) + ":" + (int)((time/60) % 60);

        if (time >= 30000)
            time_of_day = "Final";
    }

    void LateUpdate ()
    {
        GameObject time_indicator = GameObject.Find("Canvas(Clone)/Time Of Day(Clone)");
        if (time_indicator)
            time_indicator.GetComponent<Text>().text = time_of_day;
    }
}
