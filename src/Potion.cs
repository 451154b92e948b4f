/*
 * A consumable that restores flat health and mana on the local player by passing negative amounts
 * to take_damage and spend_mana, then adds whichever status effects are set.
 */
using UnityEngine;
using UnityEngine.Networking;

[CreateAssetMenu(menuName = "Items/Potion")]
public class Potion : Item
{
    [SerializeField]
    private float flat_health_heal = 1f,
                    flat_mana_heal = 1f;

    [SerializeField]
    private float   health_regen = 1f,
                    mana_regen = 1f,
                    regen_duration = 1f;

    [SerializeField]
    private Effector health_status_effect = null,
                     mana_status_effect = null;

    public override void use()
    {
        Player.local_player.take_damage(-flat_health_heal);
        Player.local_player.spend_mana(-flat_mana_heal);

        // An effect left unset is skipped.
        if (health_status_effect)
            Player.local_player.add_effector(health_status_effect);
        if (mana_status_effect)
            Player.local_player.add_effector(mana_status_effect);
    }
}
