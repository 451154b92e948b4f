/*
 * A melee enemy. While attacking it walks toward its target at move_speed and sets the attack
 * animation once within attack_range. While patrolling it walks between two raycast points and
 * waits at each. club_player damages the local player when that player is in range and in view,
 * footstep and club_player play their sounds, and the constraint methods freeze and release the
 * body on the server.
 */
using UnityEngine;
using UnityEngine.Networking;

public class EnemyOgre : EnemyController {

    [SerializeField]
    private AudioClip   walk_sound = null,
                        club_sound = null;

    protected override void attacking_behaviour()
    {
        // In range, only the animation flag is set: velocity is not changed and the base
        // out-of-sight timer does not run.
        if (is_near_point(attack_target.transform.position, attack_range))
        {
            animator.SetBool("attack", true);
        }
        else
        {
            Vector2 move_vector = attack_target.transform.position - gameObject.transform.position;
            float offset = Mathf.Atan2(move_vector.y, move_vector.x);
            // Heading taken from atan2, so speed equals move_speed whatever the distance.
            rigid.velocity = new Vector2(Mathf.Cos(offset) * move_speed,
                Mathf.Sin(offset) * move_speed);

            base.attacking_behaviour();
        }
    }

    /// <summary>
    /// Alternates waiting and walking. While waiting, time builds up to patrol_wait_time, then the
    /// state machine advances to the next point. While walking, coming within attack_range of the
    /// point stops the enemy and starts the next wait.
    /// </summary>
    protected override void patroling_behaviour()
    {
        if (ai_state.patrol_is_waiting)
        {
            ai_state.patrol_state_elapsed_time += Time.deltaTime;
            if (ai_state.patrol_state_elapsed_time >= ai_state.patrol_wait_time)
            {
                ai_state.patrol_is_waiting = false;
                ai_state.patrol_state_elapsed_time = 0f;
                ai_state.get_next_patrol_point();
            }
        }
        else
        {
            if (is_near_point(ai_state.get_current_patrol_point(), attack_range))
            {
                ai_state.patrol_is_waiting = true;
                rigid.velocity = Vector2.zero;
            }
            else
            {
                Vector2 move_vector = ai_state.get_current_patrol_point() - (Vector2)gameObject.transform.position;
                float offset = Mathf.Atan2(move_vector.y, move_vector.x);
                rigid.velocity = new Vector2(Mathf.Cos(offset) * move_speed,
                    Mathf.Sin(offset) * move_speed);
            }
        }
    }

    /// <summary>
    /// Recomputes patrol points, then switches to patrolling with a wait first, so this state lasts
    /// a single frame.
    /// </summary>
    protected override void relaxing_behaviour()
    {
        base.relaxing_behaviour();
        ai_state.patrol_is_waiting = true;
        ai_state.current_state = AIStateMachine.States.Patrolling;
    }

    protected override void set_sprite_direction()
	{
		if (rigid.velocity.x < 0f)
			transform.right = new Vector2 (-1f * Mathf.Abs (transform.right.x), transform.right.y);
			
		else if (rigid.velocity.x > 0f)
			transform.right = new Vector2 (Mathf.Abs (transform.right.x), transform.right.y);
    }

    /// <summary>
    /// Only this peer's local player can be hit, so each peer tests its own player; the club sound
    /// plays whether or not it hits.
    /// </summary>
    public void club_player()
    {
        if (is_near_point(Player.local_player.transform.position, attack_range) &&
            target_in_fov(Player.local_player.gameObject))
        {
            Player.local_player.take_damage(damage);
        }
        
        
        if (audio_source.isPlaying)
        {
            audio_source.Stop();
        }

        audio_source.clip = club_sound;
        audio_source.Play();
    }

    public void footstep()
    {
        if (audio_source.isPlaying)
        {
            audio_source.Stop();
        }

        audio_source.clip = walk_sound;
        audio_source.Play();
    }

    public void add_constraints()
    {
        if (!isServer)
            return;

        rigid.constraints = RigidbodyConstraints2D.FreezeAll;
    }

    /// <summary>
    /// Clears the attack flag so the next frame can choose again. The second constraint assignment
    /// leaves only rotation frozen.
    /// </summary>
    public void disable_constraints()
    {
        if (!isServer)
            return;

        rigid.constraints = RigidbodyConstraints2D.None;
        rigid.constraints = RigidbodyConstraints2D.FreezeRotation;
        animator.SetBool("attack", false);
    }
}
