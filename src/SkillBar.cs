/*
 * Runs a hotbar slot that takes a skill dragged from the skill tree and casts it on its key once
 * the cooldown has passed. Cooldown progress is shown as the icon's fill.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillBar: MonoBehaviour, IDropHandler {
    [SerializeField]
    Skill active_skill = null;
    float elapsed_time;
    Image skill_image = null;
    [SerializeField]
    KeyCode key_code;

    void Start() {
        // Second Image found; the first is skipped.
        skill_image = GetComponentsInChildren<Image>()[1];
        skill_image.enabled = false;
    }
    public void OnDrop(PointerEventData event_data) {
        active_skill =
            event_data.pointerDrag.GetComponent<SkillTreeSkill>().skill;
        // Unlearned skills (level 0 or below) are rejected and clear the slot.
        if (!active_skill || active_skill.current_level <= 0) {
            active_skill = null;
        } else {
            // The timer restarts, so a newly assigned skill begins on full cooldown.
            elapsed_time = 0;
            skill_image.sprite = active_skill.icon;
            skill_image.enabled = true;
        }
    }

    void Update() {
        if (!skill_image.sprite || !active_skill) return;
        if (Input.GetKeyDown(key_code) && elapsed_time > active_skill.cooldown) {
            // A failed cast returns early: the timer is neither reset nor advanced this frame.
            if (!active_skill.cast()) return;
            elapsed_time = 0;
        }
        elapsed_time += Time.deltaTime;
        // Example: cooldown 4 and 2 seconds elapsed gives fill 0.5.
        skill_image.fillAmount = elapsed_time / active_skill.cooldown;
    }
}
