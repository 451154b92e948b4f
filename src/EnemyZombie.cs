/*
 * A pack enemy: zombies track overlapping zombies through trigger enter and exit. When one
 * attacks, it hands its target to every idle neighbour, which passes it on in turn, so a whole
 * touching group charges together. Outside combat a zombie alternates between random wandering and
 * standing, sometimes moaning on all clients.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class EnemyZombie : EnemyController {

    [SerializeField]
    private List<EnemyZombie> neighbours;

    [SerializeField]
    private float moan_chance = 1f;

    protected override void Start()
    {
        base.Start();
        neighbours = new List<EnemyZombie>();
        ai_state.current_state = AIStateMachine.States.Patrolling;
        // A random head start of up to 5 seconds staggers when each zombie first switches between
        // walking and standing.
        ai_state.patrol_state_elapsed_time = UnityEngine.Random.Range(0f, 5f);

    }

    protected override void patroling_behaviour()
    {
        // Each time the timer passes patrol_wait_time the zombie flips state. A waiting zombie
        // gets a random velocity with each axis between -move_speed and move_speed and may moan; a
        // walking one stops.
        ai_state.patrol_state_elapsed_time += Time.deltaTime;

        if (ai_state.patrol_state_elapsed_time >= ai_state.patrol_wait_time)
        {
            if (ai_state.patrol_is_waiting)
            {
                rigid.velocity = new Vector2(UnityEngine.Random.Range(-1f, 1f) * move_speed,
                    UnityEngine.Random.Range(-1f, 1f) * move_speed);
                if (GameController.check_effect_chance(moan_chance))
                    Rpcplay_sound();
            }
            else
            {
                rigid.velocity = Vector2.zero;
            }
            
            ai_state.patrol_state_elapsed_time = 0f;
            ai_state.patrol_is_waiting = !ai_state.patrol_is_waiting;
        }
    }

    protected override void attacking_behaviour()
    {
        // The base may drop a dead target and leave attack_target null, in which case there is
        // nothing to chase.
        base.attacking_behaviour();
        if (!attack_target)
            return;

        set_neighbour_target(ref attack_target);
        
        Vector2 move_vector = attack_target.transform.position - gameObject.transform.position;
        float offset = Mathf.Atan2(move_vector.y, move_vector.x);
        rigid.velocity = new Vector2(Mathf.Cos(offset) * move_speed,
            Mathf.Sin(offset) * move_speed);


    }

    protected override void relaxing_behaviour()
    {
        base.relaxing_behaviour();
        ai_state.current_state = AIStateMachine.States.Patrolling;
    }

    /// <summary>
    /// The recursion ends because a neighbour is only visited while its attack_target is empty and
    /// gets one before recursing. Example, chain A-B-C: A sets B, B sets C, and C finds both
    /// already set.
    /// </summary>
    public void set_neighbour_target(ref GameObject target)
    {
        if (!isServer)
            return;

        foreach (EnemyZombie neighbour in neighbours)
        {
            if (!neighbour.attack_target)
            {
                neighbour.attack_target = target;
                neighbour.target_script = this.target_script;
                neighbour.ai_state.current_state = AIStateMachine.States.AttackingPlayer;
                neighbour.set_neighbour_target(ref target);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other_collider)
    {
        EnemyZombie zombie = null;
        if ((zombie = other_collider.GetComponent<EnemyZombie>()))
            neighbours.Add(zombie);
    }

    /// <summary>
    /// List.Remove returns false for a zombie that is not in the list.
    /// </summary>
    void OnTriggerExit2D(Collider2D other_collider)
    {
        try
        {
            neighbours.Remove(other_collider.GetComponent<EnemyZombie>());
        }
        catch
        {
            Debug.Log("other object wasnt already a neighbour");
        }
    }

    protected override void set_sprite_direction()
    {
        if (rigid.velocity.x < 0f)
            transform.right = new Vector2(-1f * Mathf.Abs(transform.right.x), transform.right.y);

        else if (rigid.velocity.x > 0f)
            transform.right = new Vector2(Mathf.Abs(transform.right.x), transform.right.y);
    }
}
