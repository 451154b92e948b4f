/*
 * A contact enemy: while attacking it heads straight for its target at move_speed, and otherwise
 * it stands still. Touching a player deals damage and applies the slow effect.
 */
using UnityEngine;
using UnityEngine.Networking;

public class EnemySlime: EnemyController
{
    [SerializeField]
    private Effector    slow_effect = null;

    protected override void attacking_behaviour()
    {
        Vector2 move_vector = attack_target.transform.position - gameObject.transform.position;
        float offset = Mathf.Atan2(move_vector.y, move_vector.x);
        rigid.velocity = new Vector2(Mathf.Cos(offset) * move_speed,
            Mathf.Sin(offset) * move_speed);

        base.attacking_behaviour();
    }

    protected override void patroling_behaviour()
    {
        // Slimes never patrol; this returns them to relaxing, where they only stop.
        ai_state.current_state = AIStateMachine.States.Relaxing;
    }

    protected override void relaxing_behaviour()
    {
        rigid.velocity = Vector2.zero;
    }


    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            Player player = collision.gameObject.GetComponent<Player>();
            player.take_damage(damage);
            player.add_effector(slow_effect);
        }
    }
}
