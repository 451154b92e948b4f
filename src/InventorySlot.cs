/*
 * Runs one inventory or equipment cell in the UI. Dragging lifts its icon; dropping onto another
 * slot moves, swaps or equips the item; dropping over no UI object puts it in the world. A left
 * click uses a consumable. Equipment slots write the player's weapon or armor whenever their
 * contents change. Tooltips are drawn with immediate-mode GUI while the pointer is over a filled
 * slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventorySlot: MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IDropHandler, IPointerEnterHandler, IPointerExitHandler {
    public Image image = null;
    public Text item_amount_text = null;
    public Item item = null;
    public byte amount = 0;
    public bool is_equipment_slot = false;
    public bool is_weapon_slot = false;
    /// <summary>
    /// Set on pointer enter and cleared on exit; OnGUI draws the tooltip only while it is true.
    /// </summary>
    bool mouse_over = false;
    Rect rect_position;
    GUIContent content;
    /// <summary>
    /// False during a drag, so clicks and hover on this slot do nothing until the drag ends.
    /// </summary>
    bool useable = true;
    const float tooltip_offset = 25;

    void Awake() {
        // Takes the second Image found, inactive ones included; this is the Image that gets item
        // sprites and is moved while dragging.
        image = GetComponentsInChildren<Image>(true)[1];
        item_amount_text = GetComponentInChildren<Text>(true);
    }

    public void OnBeginDrag(PointerEventData event_data) {
        if (!item || event_data.button.ToString() != "Left")
            return;
        // Moving the icon under the slot's parent lets it travel over other cells. Turning off
        // raycastTarget lets the drop event reach the slot under the pointer instead of the icon.
        image.transform.SetParent(transform.parent);
        image.raycastTarget = false;
        useable = false;
    }
    public void OnDrag(PointerEventData event_data) {
        if (!item || event_data.button.ToString() != "Left")
            return;
        image.transform.position = event_data.position;

    }
    public void OnEndDrag(PointerEventData event_data) {
        if (!item || event_data.button.ToString() != "Left")
            return;
        useable = true;
        realign_objects();
        // An empty hovered list means the pointer was over no UI object, so the item is dropped
        // into the world.
        if (event_data.hovered.Count == 0) {
            drop_item(event_data.position);
        }
    }

    public void OnPointerClick(PointerEventData event_data) {
        if (!item || event_data.button.ToString() != "Left"
           || !useable || item.is_equipment || item.item_type == Item.type.Quest)
            return;
        item.use();
        amount--;
        // Using the last item clears the slot; otherwise only the count text changes.
        if (amount <= 0)
            empty_slot();
        else
            item_amount_text.text = amount.ToString();
    }

    /// <summary>
    /// Called on the receiving slot; other_slot is the slot the drag started from.
    /// </summary>
    public void OnDrop(PointerEventData event_data) {
        if (event_data.button.ToString() != "Left")
            return;
        InventorySlot other_slot = event_data.pointerDrag.GetComponent<InventorySlot>();
        Item item = other_slot.item;

        // nothing dragged, or a non-equipment item dropped on an equipment slot
        if (!item || !item.is_equipment && is_equipment_slot)
            return;
        // Weapon slots accept only weapons, and other equipment slots reject weapons.
        if (is_weapon_slot && item.item_type != Item.type.Weapon)
            return;
        if (is_equipment_slot && !is_weapon_slot && item.item_type == Item.type.Weapon)
            return;
        else if (this.item && !other_slot.is_equipment_slot) {
            swap_slots(other_slot);
        } else if (!this.item) {
            copy_slot(other_slot);
            other_slot.empty_slot();
        }
        // Equipping follows whatever item now sits in this slot.
        if (is_equipment_slot) {
            if (is_weapon_slot)
                Player.local_player.inventory.equiped_weapon = (Equipment)this.item;
            else
                Player.local_player.armor = (Equipment)this.item;
        }
        // Returns the dragged slot's icon to its own cell.
        other_slot.realign_objects();
    }
    public void OnPointerEnter(PointerEventData event_data) {
        if (!item || !useable)
            return;
        mouse_over = true;
        content = new GUIContent(item.tool_tip);
    }
    public void OnPointerExit(PointerEventData event_data) {
        if (!item)
            return;
        mouse_over = false;
    }

    // base UI methods
    void OnGUI() {
        if (mouse_over && item) {
            GUI.skin.box.wordWrap = true;
            GUI.skin.box.alignment = TextAnchor.UpperLeft;
            Vector2 mouse_pos = Input.mousePosition;
            // GUI coordinates grow downward while Input.mousePosition grows upward, hence
            // Screen.height minus y; the 150 by 150 box sits 25 pixels right of the cursor.
            rect_position = new Rect(mouse_pos.x + tooltip_offset, Screen.height - mouse_pos.y,
                                     150, 150);
            GUI.Box(rect_position, content);
        }
    }

    void OnEnable() { realign_objects(); }

    /// <summary>
    /// Clears the slot and unequips it if it is an equipment slot; equipment slots keep their count
    /// text unchanged.
    /// </summary>
    void empty_slot() {
        amount = 0;
        image.sprite = null;
        item = null;
        useable = true;
        if (is_weapon_slot)
            Player.local_player.inventory.equiped_weapon = null;
        else if (is_equipment_slot)
            Player.local_player.armor = null;
        if (!is_equipment_slot)
            item_amount_text.text = "Empty";
    }
    void copy_slot(InventorySlot other_slot) {
        this.image.sprite = other_slot.image.sprite;
        this.amount = other_slot.amount;
        this.item = other_slot.item;
        if (!this.is_equipment_slot)
            this.item_amount_text.text = amount.ToString();
    }
    /// <summary>
    /// Saves the source's item and amount before copy_slot overwrites them, then takes the icon
    /// from the item's inv_icon.
    /// </summary>
    void swap_slots(InventorySlot other_slot) {
        Item temp_item = other_slot.item;
        byte temp_amount = other_slot.amount;
        other_slot.copy_slot(this);

        image.sprite = temp_item.inv_icon;
        this.amount = temp_amount;
        this.item = temp_item;
        if (!this.is_equipment_slot)
            this.item_amount_text.text = amount.ToString();
    }
    void realign_objects() {
        image.raycastTarget = true;
        image.transform.position = transform.position;
        image.transform.SetParent(transform);
    }
    void drop_item(Vector2 drop_location) {
        // Asks the server to spawn the item at the world point under the cursor; the slot empties
        // locally right away.
        Player.local_player.Cmddrop_item_callback(item.id, amount, Camera.main.ScreenToWorldPoint(drop_location));
        empty_slot();
    }
}
