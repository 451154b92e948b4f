/*
 * Enemy AI that runs on the server. Each frame it runs the behaviour for the current state,
 * updates the walk animation, then scans every player and switches to attacking any player inside
 * both the field of view and sight range. Subclasses override the three behaviour methods and the
 * sprite facing. The base versions drop a dead or distant target, stop the enemy and pick patrol
 * points by raycasting left and right. Clients only flip the sprite, and on death the server gives
 * experience and destroys the enemy.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public abstract class EnemyController:UnitController
{
    public float damage = 1f;

    [SerializeField]
    protected float exp_given = 1f,
                    sight_range = 1f;

    [SerializeField]
    [Tooltip("Value of zero means damage dealt via physical contact")]
    protected float attack_range = 1f;

    [Range(1, 360)]
    [SerializeField]
    protected int field_of_view;

    [SerializeField]
    protected float item_drop_chance = 1f;

    [SerializeField]
    protected Item dropabled_item = null;

    /// <summary>
    /// Seconds the target has spent outside sight range during an attack; it resets to zero
    /// whenever the target is back in range.
    /// </summary>
    [SerializeField]
    [Tooltip("Used to measure player out of sight during attack and patrol wait time")]
    private float elapsed_time = 0f;

    [SerializeField]
    protected AIStateMachine ai_state;

    /// <summary>
    /// Set by the player scan in Update; target_script caches that player's Player component so
    /// attacking_behaviour can check is_dead.
    /// </summary>
    protected GameObject attack_target = null;
    protected Player target_script = null;

    protected override void Start()
    {
        base.Start();
        ai_state = new AIStateMachine(AIStateMachine.States.Relaxing);
        this.tag = "Enemy";
    }

    protected override void Update()
    {
        // This runs before the server check, so clients flip the sprite as well.
        set_sprite_direction();

        if (!isServer)
            return;

        base.Update();
        
        if (ai_state.current_state == AIStateMachine.States.AttackingPlayer)
            attacking_behaviour();

        else if (ai_state.current_state == AIStateMachine.States.Relaxing)
            relaxing_behaviour();

        else if (ai_state.current_state == AIStateMachine.States.Patrolling)
            patroling_behaviour();

        if (rigid.velocity == Vector2.zero)
            animator.SetBool("is_moving", false);

        else
            animator.SetBool("is_moving", true);

        // The scan runs after the state behaviour, so a player seen this frame replaces the target
        // even mid-attack; with several players in view, the last one in the list wins.
        foreach (GameObject player in NetworkController.players)
        {
            if (target_in_fov(player))
            {
                if (is_near_point(player.transform.position, sight_range))
                {
                    attack_target = player;
                    ai_state.current_state = AIStateMachine.States.AttackingPlayer;
                    target_script = player.GetComponent<Player>();
                }
            }
        }

    }

    /// <summary>
    /// Server only: experience reaches each player through a client RPC, then the object is
    /// destroyed on all peers.
    /// </summary>
    protected override void on_death()
    {
        if (!isServer)
            return;

        foreach (GameObject player in NetworkController.players)
            player.GetComponent<Player>().Rpcadd_exp(exp_given);

        NetworkServer.Destroy(this.gameObject);
    }

    /// <summary>
    /// Casts a ray of length sight_range to the right and to the left, taking the first hit on a
    /// solid, non-enemy collider each way. Without such a hit, that side's point lies sight_range
    /// away. Example: at (5, 2) with sight_range 4 and nothing hit, the points are (9, 2) and (1,
    /// 2).
    /// </summary>
    protected Vector2[] get_new_patrol_points()
    {
        Vector2 first_point = Vector2.zero,
            second_point = Vector2.zero;

        RaycastHit2D[] hits = Physics2D.RaycastAll(this.transform.position, Vector2.right, sight_range);

        // The loop starts at index 1, so the nearest hit on each ray is never used as a patrol
        // point.
        for (byte i = 1; i < hits.Length; i++)
        {
            if (hits[i].collider.isTrigger ||
                hits[i].collider.tag == "Enemy")
                continue;

            first_point = hits[i].point;
            break;
        }

        // A zero point stands for no usable hit on this side.
        if (first_point == Vector2.zero)
        {
            first_point = this.transform.position;
            first_point.x += sight_range;
        }

        hits = Physics2D.RaycastAll(this.transform.position, Vector2.left, sight_range);

        for (byte i = 1; i < hits.Length; i++)
        {
            if (hits[i].collider.isTrigger ||
                hits[i].collider.tag == "Enemy")
                continue;

            second_point = hits[i].point;
            break;
        }

        if (second_point == Vector2.zero)
        {
            second_point = this.transform.position;
            second_point.x -= sight_range;
        }

        Debug.Log("Got new patrol points");

        return new Vector2[2] { first_point, second_point };
    }

    /// <summary>
    /// Distance is measured in the XY plane only, because the cast to Vector2 drops z, and must be
    /// strictly below precision.
    /// </summary>
    protected bool is_near_point(Vector3 point_position, float precision)
    {
        return ((Vector2)(point_position - this.transform.position)).magnitude < precision;
    }

    /// <summary>
    /// Checks that the angle between the target and the facing direction (transform.right) is at
    /// most half of field_of_view. Example: field_of_view 90 admits targets within 45 degrees
    /// either side.
    /// </summary>
    protected bool target_in_fov(GameObject target)
    {
        Vector3 target_direction = target.transform.position - this.transform.position;

        float angle = Vector3.Angle(target_direction, this.transform.right);
        return angle <= field_of_view * .5f;
    }

	/// <summary>
	/// Points transform.right left or right by the sign of the x velocity; zero x velocity keeps
	/// the last facing, which target_in_fov relies on.
	/// </summary>
	protected virtual void set_sprite_direction ()
	{
		if (rigid.velocity.x < 0f)
			transform.right = new Vector2 (-1f * Mathf.Abs (transform.right.x), transform.right.y);
			
		else if (rigid.velocity.x > 0f)
			transform.right = new Vector2 (Mathf.Abs (transform.right.x), transform.right.y);
	}

    /// <summary>
    /// Runs on every client; stopping first makes the clip restart from its beginning if it is
    /// already playing.
    /// </summary>
    [ClientRpc]
    public virtual void Rpcplay_sound()
    {
        if (audio_source.isPlaying)
        {
            audio_source.Stop();
        }

        audio_source.Play();
    }

    /// <summary>
    /// A dead target is dropped and the enemy relaxes at once. Otherwise time out of sight range is
    /// counted, and after 10 seconds the state returns to relaxing while the target fields and
    /// elapsed_time are left as they are.
    /// </summary>
    protected virtual void attacking_behaviour()
    {
        if (target_script.is_dead)
        {
            ai_state.current_state = AIStateMachine.States.Relaxing;
            attack_target = null;
            target_script = null;
            rigid.velocity = Vector2.zero;
            return;
        }


        if (!is_near_point(attack_target.transform.position, sight_range))
        {
            elapsed_time += Time.deltaTime;
            if (elapsed_time >= 10f)
            {
               ai_state.current_state = AIStateMachine.States.Relaxing;
            }
        }
        else
            elapsed_time = 0f;
    }

    /// <summary>
    /// Stops the enemy and recomputes patrol points on every frame it stays in this state.
    /// </summary>
    protected virtual void relaxing_behaviour()
    {
        rigid.velocity = Vector2.zero;
        ai_state.patrol_points = get_new_patrol_points();
    }

    protected virtual void patroling_behaviour()
    {
    }

    /// <summary>
    /// Editor drawing: the yellow rays sit 45 degrees either side of the facing, the black circle
    /// shows sight range and the red circle shows attack range.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(transform.position, (transform.right + transform.up) * sight_range);
        Gizmos.DrawRay(transform.position, (transform.right - transform.up) * sight_range);
        Gizmos.color = Color.black;
        Gizmos.DrawWireSphere(transform.position, sight_range);
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attack_range);
    }
}
