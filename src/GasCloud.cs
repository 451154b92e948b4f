/*
 * Gas cloud skill asset that the local player places at the cursor through Cmdcast. The cloud
 * stays where it is placed. While it touches units, it gives allies a Health effector and enemies
 * a negative Health effector of the same duration.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// This is a toxic gas cloud, will heal allies and do dmg to enemies
/// </summary>
[CreateAssetMenu(menuName = "Skills/Magic/GasCloud")]
public class GasCloud : Skill
{
    [SerializeField]
    float dot_damage;
    [SerializeField]
    float heal_amount;
    [SerializeField]
    float effect_duration;

	public override bool cast()
    {
        if (!base.cast())
            return false;

        // cast_on_self and add_velocity are false, so Cmdcast spawns the cloud at this absolute
        // world point and leaves it still; z is flattened onto the 2D plane.
        Vector3 cast_target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        cast_target.z = 0.0f;
        Player.local_player.Cmdcast(id, Player.local_player.GetComponent<NetworkBehaviour>().netId, cast_target, caster_is_parent, false, false);
        return true;
    }

    public override void on_world_model_collide(GameObject colliding_object, GameObject skill_world_object)
    {

    }

    public override void on_collide_ally(UnitController colliding_ally, GameObject skill_world_object)
    {
        Effector ally_effect = new Effector(heal_amount, effect_duration, Effector.type.Health);
        ally_effect.damage_type = type;
        colliding_ally.add_effector(ally_effect);
    }

    public override void on_collide_enemy(UnitController colliding_enemy, GameObject skill_world_object)
    {
        // Negating dot_damage makes the same Health effector type that heals allies drain enemies
        // instead.
        Effector enemy_effector = new Effector(-dot_damage, effect_duration, Effector.type.Health);
        enemy_effector.damage_type = type;
        colliding_enemy.add_effector(enemy_effector);
    }
}
