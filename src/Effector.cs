using UnityEngine;

[CreateAssetMenu(menuName = "Status Effect")]
public class Effector: ScriptableObject {
    public enum type {
        Health = 1,
        Mana = 2,
        Damage = 3,
        Defense = 4,
        Speed = 5
    }
    // how much the status will affect
    public float change_amount;
    // how long the effect has been active
    public float elapsed_time;
    // how long it will last
    public float effect_duration;
    // what the value effects
    public type effector_type;
    // is it a buff or a debuff
    public bool is_buff;
    // its element
    public Skill.damage_types damage_type;
    // effect description
    public string tool_tip;
    // the icon status effect
    public Sprite icon;

    /// <summary>
    /// Sets up a status effect with a fresh timer.
    /// </summary>
    public Effector(float change_amount, float effect_duration, type effector_type) {
        this.change_amount = change_amount;
        this.effect_duration = effect_duration;
        this.effector_type = effector_type;
        this.elapsed_time = 0;
    }
    /// <summary>
    /// elapsed_time is stored on the asset itself, so every holder shares one timer. Resetting it
    /// here keeps a stale value from carrying into the next load.
    /// </summary>
    void OnEnable() { elapsed_time = 0; }
    void OnDisable() { elapsed_time = 0; }
    void OnDestroy() { elapsed_time = 0; }
}
