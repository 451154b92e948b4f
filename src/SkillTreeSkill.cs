/*
 * Runs a skill-tree button. It shows its skill's icon, spends a skill point to level the skill on
 * click, and shows a tooltip on hover. Dragging a learned, non-passive skill creates a copy of the
 * button that follows the mouse. SkillBar reads the skill from the drag source when it is dropped
 * on it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillTreeSkill: MonoBehaviour {
    bool mouse_over = false;
    public Skill skill;
    GameObject drag_dummy_icon;
    Rect rect_position;
    GUIContent content;

    const float tooltip_offset = 25;

    void Start() {
        GetComponent<Image>().sprite = skill.icon;
    }

    void OnDisable() {
        // Removes a leftover drag copy if the panel is disabled mid-drag.
        Destroy(drag_dummy_icon);
    }

    public void begin_skill_drag() {
        if (skill.current_level <= 0 || skill.is_passive)
            return;
        // The copy is made under the same parent and loses this script, so it does not react to
        // input itself. Its raycastTarget is off, so the drop reaches the bar underneath.
        drag_dummy_icon = Instantiate(this.gameObject, transform.parent);
        Destroy(drag_dummy_icon.GetComponent<SkillTreeSkill>());
        drag_dummy_icon.GetComponent<Image>().raycastTarget = false;
    }
    public void skill_drag() {
        if (!drag_dummy_icon || skill.current_level <= 0)
            return;
        drag_dummy_icon.transform.position = Input.mousePosition;
    }
    public void end_drag_skill() {
        if (skill.current_level <= 0)
            return;
        Destroy(drag_dummy_icon);
    }

    public void PointerEnter() {
        mouse_over = true;
        content = new GUIContent(skill.tool_tip);
    }
    public void PointerExit() {
        mouse_over = false;
    }
    public void Click() {
        // Clicks do nothing without points or at max level.
        if (Player.local_player.skill_points <= 0 ||
            skill.current_level == skill.max_level) return;
        Player.local_player.skill_points--;
        // The points label is found by going up two parents and taking the first Text below, so it
        // depends on that hierarchy.
        transform.parent.parent.gameObject.
            GetComponentInChildren<Text>().text = "Skill Points: " + 
            Player.local_player.skill_points;
        skill.level_up();
        // Rebuilds the tooltip content from skill.tool_tip after the level-up.
        PointerEnter();
    }


    // base UI methods
    void OnGUI() {
        if (mouse_over) {
            GUI.skin.box.wordWrap = true;
            GUI.skin.box.alignment = TextAnchor.UpperLeft;
            Vector2 mouse_pos = Input.mousePosition;
            rect_position = new Rect(mouse_pos.x + tooltip_offset, Screen.height - mouse_pos.y,
                                     150, 150);
            GUI.Box(rect_position, content);
        }
    }
}
