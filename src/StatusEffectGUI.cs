/*
 * Shows one active status effect as an icon: a green background for buffs and red for debuffs, a
 * fill that drains as the effect's elapsed time grows, and a tooltip on hover. It only reads the
 * Effector's timer, which UnitController advances. It destroys itself once the timer passes the
 * duration.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StatusEffectGUI: MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    [SerializeField]
    Image icon_image = null;
    [SerializeField]
    Image background_image = null;

    public Effector status_effect = null;
    bool mouse_over = false;
    Rect rect_position;
    GUIContent content;

    const float tooltip_offset = 25;

    // Use this for initialization
    void Start() {
        // Pauses the editor when no effect was assigned before Start.
        if (!status_effect) Debug.Break();
        icon_image.sprite = status_effect.icon;
        if (status_effect.is_buff) background_image.color = Color.green;
        else background_image.color = Color.red;
    }

    // Update is called once per frame
    void Update() {
        // Example: duration 10 and elapsed 4 gives fill 0.6.
        background_image.fillAmount = (status_effect.effect_duration - status_effect.elapsed_time) / status_effect.effect_duration;
        if (status_effect.elapsed_time > status_effect.effect_duration) {
            Destroy(gameObject);
            // Destroy takes effect at the end of the frame, so this reset still runs and leaves
            // the same Effector object ready to start again from zero.
            status_effect.elapsed_time = 0;
        }
    }

    public void OnPointerEnter(PointerEventData event_data) {
        mouse_over = true;
        content = new GUIContent(status_effect.tool_tip);
    }
    public void OnPointerExit(PointerEventData event_data) {
        mouse_over = false;
    }

    // base UI Methods
    void OnGUI() {
        if (mouse_over) {
            GUI.skin.box.wordWrap = true;
            GUI.skin.box.alignment = TextAnchor.UpperLeft;
            Vector2 mouse_pos = Input.mousePosition;
            // Same placement as the other tooltips: y is flipped, and the box sits 25 pixels right
            // of the cursor.
            rect_position = new Rect(mouse_pos.x + tooltip_offset, Screen.height - mouse_pos.y, 
                                     150, 150);
            GUI.Box(rect_position, content);
        }
    }
}
