/*
 * Base for networked units. It builds health and mana bars from the serialized HP and MP. Each
 * frame it regenerates them by the regen rate plus summed status effects, expires effects by their
 * own timers, and calls the subclass's on_death while health is at or below zero. Facing is worked
 * out on the server from the rigidbody velocity and synced to clients. Subclasses supply on_death
 * and may override damage, mana, effect and item handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public abstract class UnitController: NetworkBehaviour {
    public enum direction {
        North, South, East, West
    }

    [SerializeField]
    int HP = 1;
    [SerializeField]
    int MP = 1;
    [SerializeField]
    protected float move_speed;
    /// <summary>
    /// Set on the server by Cmdset_direction and copied to clients.
    /// </summary>
    [SyncVar]
    public direction direction_facing;

    protected Rigidbody2D rigid = null;
    protected Animator animator = null;
    protected AudioSource audio_source = null;
    public GuiBar health = null;
    public GuiBar mana = null;
    public Equipment armor = null;
    public UnityEngine.Object default_item = null;

    /// <summary>
    /// Running sums of change_amount for active effectors; add_effector adds by type and expiry in
    /// Update subtracts by the same type.
    /// </summary>
    [SerializeField]
    protected float health_effector_total = 0;
    [SerializeField]
    protected float mana_effector_total = 0;
    [SerializeField]
    protected float move_speed_effector_total = 0;

    protected List<Effector> effectors = null;

    protected abstract void on_death();

    protected virtual void Start() {
        effectors = new List<Effector>();
        rigid = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        audio_source = GetComponent<AudioSource>();
        // Bars start full and have no Image or Text: HP 1 gives current and max 1.
        health = new GuiBar(HP);
        mana = new GuiBar(MP);
    }

    protected virtual void Update() {
        // Runs every frame, so on_death is called on each frame that health stays at or below 0.
        check_death();

        
        // Per-second rates scaled by frame time: regen 2 plus effects -5 over 0.1 s changes health
        // by -0.3, clamped by GuiBar.
        health += (health.regen_amount + health_effector_total) * Time.deltaTime;
        mana += (mana.regen_amount + mana_effector_total) * Time.deltaTime;

        // Sends the velocity to the server every frame.
        Cmdset_direction(rigid.velocity);
        foreach (Effector effector in effectors) {
            effector.elapsed_time += Time.deltaTime;
            if (effector.elapsed_time > effector.effect_duration) {
                if (effector.effector_type == Effector.type.Health)
                    health_effector_total -= effector.change_amount;
                if (effector.effector_type == Effector.type.Mana)
                    mana_effector_total -= effector.change_amount;
                if (effector.effector_type == Effector.type.Speed)
                    move_speed_effector_total -= effector.change_amount;
                if (effector.damage_type == Skill.damage_types.Poison)
                    this.GetComponent<SpriteRenderer>().color = Color.white;
                // The list cannot change during foreach, hence the break: at most one expired
                // effect is removed per frame, and others go on later frames.
                effectors.Remove(effector);
                break;
            }
        }

    }
    [Command]
    protected void Cmdset_direction(Vector2 velocity) {
        // x is checked first, so diagonal movement faces East or West; zero velocity keeps the
        // last facing.
        if (velocity.x > 0)
            direction_facing = direction.East;
        else if (velocity.x < 0)
            direction_facing = direction.West;
        else if (velocity.y > 0)
            direction_facing = direction.North;
        else if (velocity.y < 0)
            direction_facing = direction.South;
    }
    public virtual void add_effector(Effector effector) {
        effectors.Add(effector);
        if (effector.effector_type == Effector.type.Health)
            health_effector_total += effector.change_amount;
        else if (effector.effector_type == Effector.type.Mana)
            mana_effector_total += effector.change_amount;
        else if (effector.effector_type == Effector.type.Speed)
            move_speed_effector_total += effector.change_amount;
        // Poison tints the sprite green; any poison effect expiring sets it back to white.
        if (effector.damage_type == Skill.damage_types.Poison) {
            this.GetComponent<SpriteRenderer>().color = Color.green;
            Debug.Log("in the if");
        }
    }
    public virtual void take_damage(float amount) {
        // Armor reduces only positive damage, with a floor of zero: 10 damage against defense 4
        // deals 6, against defense 15 deals 0. A negative amount skips armor and heals through
        // GuiBar's minus.
        if (armor && amount > 0) amount = Mathf.Max(amount - armor.defense_given, 0);
        health -= amount;
        check_death();
    }
    public virtual bool spend_mana(float mana_cost) {
        // Compares current mana: with 3 mana and a cost of 5 it returns false and spends nothing.
        if (mana < mana_cost)
            return false;
        mana -= mana_cost;
        return true;
    }
    void check_death() {
        if (health <= 0) {
            Debug.Log(gameObject.name + "ded");
            on_death();
        }
    }
    [Command]
    public void Cmddrop_item_callback(int item_id, byte amount, Vector2 location) {
        // On the server, spawns the default_item prefab at the drop point, gives its WorldItem the
        // looked-up item's id and the amount, then spawns it on clients.
        GameObject world_item = (GameObject)Instantiate(default_item, location, Quaternion.identity);
        Item item;
        Item.look_up(item_id, out item);
        WorldItem world_item_script = world_item.GetComponent<WorldItem>();
        world_item_script.id = item.id;
        world_item_script.amount = amount;
        NetworkServer.Spawn(world_item);
    }
    /// <summary>
    /// Does nothing by default; subclasses override it.
    /// </summary>
    public virtual void add_item(Item item, byte amount) { }
}
