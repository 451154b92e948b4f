using UnityEngine;
using UnityEngine.Networking;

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
        time_of_day = (int)((time / 60 / 60) % 60) + ":" + (int)((time/60) % 60);

        if (time >= 30000)
            time_of_day = "Final";
    }
}
