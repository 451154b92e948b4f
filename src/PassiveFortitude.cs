/*
 * Passive skill asset that raises the local player's maximum health and health regeneration each
 * time it levels up. It can never be cast. Its tooltip is rebuilt by the base class and then
 * extended with both bonus values.
 */
using UnityEngine;
using UnityEngine.Networking;


[CreateAssetMenu(menuName = "Skills/Passives/HP")]
public class PassiveFortitude : Skill
{
    public float bonus_flat_hp;
    public float bonus_regen_hp;

    protected override void OnEnable()
    {
        base.OnEnable();

        // This runs after base.OnEnable has reassigned tool_tip, so the bonus lines are appended
        // once per rebuild instead of piling up.
        tool_tip += "\nHP Provided: " + bonus_flat_hp + "\nHP Regen Provided: " + bonus_regen_hp;
    }

    public override bool level_up()
    {
        // The base call raises current_level, or returns false at max_level so that no bonus is
        // granted. The bonus stacks per level, so with bonus_flat_hp of 10, three level-ups add 30
        // max health.
        if (!base.level_up()) return false;

        Player.local_player.health.max_value += bonus_flat_hp;
        Player.local_player.health.regen_amount += bonus_regen_hp;

        return true;
    }

    public override bool cast()
    {
        return false;
    }

    public override void on_collide_ally(UnitController colliding_ally, GameObject skill_world_object)
    {
        Debug.LogError("Passive somehow spawned and ran collide ally");
    }
    public override void on_collide_enemy(UnitController colliding_enemy, GameObject skill_world_object)
    {
        Debug.LogError("Passive somehow spawned and ran collide enemy");
    }
    public override void on_world_model_collide(GameObject colliding_object, GameObject skill_world_object)
    {
        Debug.LogError("Passive somehow spawned and ran collide anything");
    }
}
