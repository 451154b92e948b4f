/*
 * Places picked-up items into the child InventorySlot components. add_item first looks for a
 * non-equipment slot with the same item and room left in its stack; failing that, it fills the
 * first empty non-equipment slot. If neither exists, the item is not added.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Inventory: MonoBehaviour {
    [SerializeField]
    InventorySlot[] slots = null;
    public Equipment equiped_weapon;

    void Awake() {
        // Gathered at Awake, replacing the serialized array, so slot order follows the child
        // hierarchy.
        slots = GetComponentsInChildren<InventorySlot>();
    }

    public void add_item(Item item, byte amount) {
        int index = search(item, amount);
        if (index != -1) {
            slots[index].amount += amount;
            slots[index].item_amount_text.text = slots[index].amount.ToString();
        } else {
            foreach (InventorySlot slot in slots) {
                if (!slot.item && !slot.is_equipment_slot) {
                    slot.item = item;
                    slot.amount = amount;
                    slot.image.sprite = item.inv_icon;
                    slot.item_amount_text.text = slot.amount.ToString();
                    break;
                }
            }
        }
    }
    int search(Item item, byte amount) {
        byte i = 0;
        for (; i < slots.Length; i++) {
            // Example: stack limit 10, slot holding 7; adding 3 matches, adding 4 skips this slot.
            if (slots[i].item == item && !slots[i].is_equipment_slot
                && slots[i].amount + amount <= item.max_stack_amount)
                return i;
        }
        return -1;
    }
}
