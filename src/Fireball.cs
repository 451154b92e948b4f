/*
 * Fireball skill asset. cast() sends the local player's cast request to the server. The collision
 * hooks destroy the projectile on any world contact, and hit enemies with direct damage plus a
 * chance of a health drain over time.
 */
using UnityEngine;
using UnityEngine.Networking;

[CreateAssetMenu(menuName = "Skills/Magic/Fireball")]
public class Fireball : Skill
{
    public float damage;
    public float dot_chance;
    public float dot_damage;
    public float dot_duration;

    public override bool cast()
    {
        if (!base.cast())
            return false;

        // The target is the offset from the player to the cursor. Cmdcast spawns the fireball at
        // the caster and uses this offset as its velocity, so a farther cursor gives a faster
        // fireball.
        Vector3 cast_target = Camera.main.ScreenToWorldPoint(Input.mousePosition)
                               - Player.local_player.transform.position;

        Player.local_player.Cmdcast(id, Player.local_player.gameObject.GetComponent<NetworkBehaviour>().netId, cast_target, caster_is_parent, true, true);

        return true;
    }

    public override void on_world_model_collide(GameObject colliding_object, GameObject skill_world_object)
    {
        Destroy(skill_world_object);
    }

    public override void on_collide_ally(UnitController colliding_ally, GameObject skill_world_object)
    {
        
    }

    public override void on_collide_enemy(UnitController colliding_enemy, GameObject skill_world_object)
    {
        colliding_enemy.take_damage(damage);

        // Rolls an integer from 0 to 99; with dot_chance 25 the drain applies on rolls 0 to 25.
        if (Random.Range(0, 100) <= dot_chance)
        {
            Effector enemy_effector = new Effector(-dot_damage, dot_duration, Effector.type.Health);
            enemy_effector.damage_type = type;
            colliding_enemy.add_effector(enemy_effector);
        }
    }
}
