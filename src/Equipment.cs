/*
 * An item asset with damage and defence values, which are appended to the tooltip built by
 * Item.OnEnable; using it only logs a message.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Items/Equipment")]
public class Equipment: Item {

    public float    defense_given,
                    damage;


    protected override void OnEnable()
    {
        base.OnEnable();
        tool_tip += "\nDamage: " + damage + "\nDefense: " + defense_given;
    }

    public override void use()
    {
        Debug.Log("dont use equip items dummy");
    }
}
