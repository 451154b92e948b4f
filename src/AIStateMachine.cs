/*
 * Holds an AI unit's current state plus its patrol data: a wait flag and timers, and a looping
 * route of 2D points. Callers read the target with get_current_patrol_point and advance it with
 * get_next_patrol_point, which wraps around.
 */
using UnityEngine;
using System;


[Serializable]
public class AIStateMachine
{
    public enum States {
        Patrolling = 1,
        Relaxing = 2,
        Alerted = 3,
        AttackingPlayer = 4
    }

    public States current_state;

    public bool patrol_is_waiting = true;
    public float patrol_wait_time = 5;
    public float patrol_state_elapsed_time = 0;

    public Vector2[] patrol_points = null;

    /// <summary>
    /// Index into patrol_points; as a byte it can address at most 256 points.
    /// </summary>
    byte patrol_target = 0;
    public AIStateMachine(States starting_state) { current_state = starting_state; }

    // increments the patrol points target
    public void get_next_patrol_point()
    {
        patrol_target += 1;
        // With 3 points the target goes 0, 1, 2, then wraps back to 0.
        if (patrol_target >= patrol_points.Length)
        {
            patrol_target = 0;
        }
    }
    // gets the current patrol point target
    public Vector2 get_current_patrol_point()
    {
        return patrol_points[patrol_target];
    }
}
