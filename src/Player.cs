/*
 * Local player unit that reads input for movement, attacks and menus, and tracks experience,
 * level, death, revive and area state. OnStartLocalPlayer publishes the instance as local_player,
 * then has PlayerGuiSetup build the GUI and write its references back here; Update, add_effector
 * and the exp code all use those references. Attacks and skills go through Commands that build
 * world objects on the server and spawn them to clients, while instantiate_local_weapon makes a
 * client-side copy of the weapon. Enemy contact gives knockback and a 0.25 second invincible
 * window, during which Update skips input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Player controller sets up the player's gui and inputs
/// </summary>
public class Player : UnitController
{
    /// <summary>
    /// Assigned in OnStartLocalPlayer; skills and PlayerGuiSetup reach the controlling player
    /// through it, so it is null until the local player has started.
    /// </summary>
    public static Player local_player = null;
    const float enemy_knockback_force = 35;
    public Inventory inventory = null;
    public GameObject skill_tree = null;
    public GameObject death_window = null;
    public GameObject win_window = null;
    public GameObject status_gui_parent = null;
    [SerializeField]
    StatusEffectGUI status_gui = null;

    [SerializeField]
    int level = 1;
    [SerializeField]
    float current_exp = 0;
    /// <summary>
    /// Cumulative threshold: current_exp is only ever added to. Rpcadd_exp raises this threshold to
    /// 100 times the level to the fourth power.
    /// </summary>
    [SerializeField]
    float next_level_exp = 100;
    public byte skill_points = 0;
    public Text player_level_gui = null;
    public Image current_exp_gui = null;

    /// <summary>
    /// The OnRevive hook runs on clients when the server changes this value, as Cmdrevive does.
    /// </summary>
    [SyncVar(hook = "OnRevive")]
    public bool is_dead = false;

    [SyncVar]
    public byte artifacts_collected = 0;

    // For area entering
    [SerializeField]
    GameObject area_indicator_prefab = null;
    [SerializeField]
    string current_area = null;
    [SerializeField]
    Effector test_effector = null;
    bool is_invincible = false;

    [SerializeField]
    AudioClip levelup = null;
    [SerializeField]
    AudioClip item_pickup = null;

    public override void OnStartClient()
    {
        base.OnStartClient();
        // On the server, including a host, each player object that starts is registered in
        // NetworkController.players.
        if (isServer)
            NetworkController.players.Add(this.gameObject);
    }

    public override void OnStartLocalPlayer()
    {
        if (!isLocalPlayer)
            return;

        // Start is overridden empty, so the UnitController setup runs here, and only for the local
        // player.
        base.Start();

        name = "Peasant " + netId;
        // Must be set before setup_gui, because setup_gui writes the GUI references into
        // Player.local_player.
        local_player = this;

        // Setup gui
        PlayerGuiSetup gui_setup = new PlayerGuiSetup();
        gui_setup.setup_gui();

        // setup_gui replaces health and mana with new GuiBar objects, so the regen rates are set
        // after it.
        health.regen_amount = 0.1f;
        mana.regen_amount = 0.75f;

        player_level_gui.text = "Level: " + level;
        current_exp_gui.fillAmount = current_exp / next_level_exp;
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
        if (!isLocalPlayer)
            return;

        // While dead or in the invincible window after a hit, no input or movement runs. This lets
        // the knockback velocity from OnCollisionEnter2D carry the player.
        if (is_dead || is_invincible)
            return;

        base.Update();

        if(Input.GetKeyDown(KeyCode.I))
        {
            inventory.gameObject.SetActive(!inventory.gameObject.activeInHierarchy);
        }
        if(Input.GetKeyDown(KeyCode.T))
        {
            skill_tree.gameObject.SetActive(!skill_tree.gameObject.activeInHierarchy);
            skill_tree.GetComponentInChildren<Text>(true).text = "Skill Points: " + skill_points;
        }
        // Attacks only with a weapon equipped and with neither the inventory nor the skill tree
        // open, so clicks on those panels don't swing.
        if(Input.GetKeyDown(KeyCode.Mouse0) && inventory.equiped_weapon && !inventory.gameObject.activeInHierarchy && !skill_tree.activeInHierarchy)
        {
            // Server instantiates the weapon
            Cmdregular_attack(inventory.equiped_weapon.id, netId);

            // client instantiates the weapon
            instantiate_local_weapon();
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            take_damage(25);
            spend_mana(25);
        }

        // Movement
        rigid.velocity = new Vector2(Input.GetAxis("Horizontal")
                                    , Input.GetAxis("Vertical"));
        // Axis values lie in -1..1, so each axis is scaled by move_speed plus the effector bonus;
        // e.g. move_speed 5, bonus 1 and full right give velocity (6, 0).
        rigid.velocity *= move_speed + move_speed_effector_total;

        // Animation
        animator.SetFloat("walk_horizontal", rigid.velocity.x);
        // The animator receives the scaled velocity, not the raw axis input.
        animator.SetFloat("walk_vertical", rigid.velocity.y);
    }

    /// <summary>
    /// Client-side copy of the weapon that Cmdregular_attack spawns on the server. A host returns
    /// early because the server object already exists locally. Any facing other than South, East or
    /// West leaves the animator parameters at their defaults.
    /// </summary>
    private void instantiate_local_weapon()
    {
        // IF WE ARE A SERVER WE DONT NEED TO DO THIS
        if (isServer)
            return;

        Item local_item;
        Item.look_up(inventory.equiped_weapon.id, out local_item);

        direction look_dir = direction_facing;
        GameObject temp_object = Instantiate(local_item.world_model, transform.position, Quaternion.identity);
        Animator temp_animator = temp_object.GetComponent<Animator>();
        temp_object.transform.SetParent(transform);

        if (look_dir == direction.South)
            temp_animator.SetBool("south", true);
        else if (look_dir == direction.East)
            temp_animator.SetFloat("horizontal", 1);
        else if (look_dir == direction.West)
            temp_animator.SetFloat("horizontal", -1);
        Debug.Log("derp");
    }

    public override void add_item(Item item, byte amount)
    {
        if (!isLocalPlayer)
            return;

        // Only the local player's inventory changes. The pickup sound is restarted from its
        // beginning even if another clip is playing.
        inventory.add_item(item, amount);
        if (audio_source.isPlaying)
        {
            audio_source.Stop();
        }
        audio_source.clip = item_pickup;
        audio_source.Play();
    }

    protected override void on_death()
    {
        if (!isLocalPlayer)
            return;

        is_dead = true;
        animator.SetBool("is_dead", true);
        // A static body stops all motion until a revive sets it back to Dynamic.
        rigid.bodyType = RigidbodyType2D.Static;

        // Turn stuff off
        inventory.gameObject.SetActive(false);
        skill_tree.SetActive(false);

        // Activate the death window
        death_window.SetActive(true);
    }

    public override void add_effector(Effector effector)
    {
        if (!isLocalPlayer)
            return;

        // Make sure we dont already have one of these effectors
        foreach (Effector current_effector in effectors)
        {
            // A matching effector that is already held has its elapsed_time reset to 0, and the
            // method returns, so no second entry or GUI icon is added.
            if (effector == current_effector)
            {
                current_effector.elapsed_time = 0;
                return;
            }
        }

        // Setup the status effect gui
        base.add_effector(effector);

        // Instantiate and move the gui
        StatusEffectGUI temp_gui = Instantiate(status_gui, status_gui_parent.transform);
        temp_gui.status_effect = effector;
        StatusEffectGUI[] statuses = status_gui_parent.GetComponentsInChildren<StatusEffectGUI>();
        // The count includes the icon just created, so the first icon shifts 40 units right, the
        // second 80, and so on.
        temp_gui.transform.Translate(40 * statuses.Length, 0, 0);
    }

    public override void take_damage(float amount)
    {
        base.take_damage(amount);
    }

    /// <summary>
    /// SyncVar hook for is_dead. The new value is ignored; on_revive decides from is_dead and
    /// isLocalPlayer.
    /// </summary>
    public void OnRevive(bool new_is_dead)
    {
        on_revive();
    }

    [Command]
    public void Cmdrevive()
    {
        // Runs on the server. Setting the SyncVar there propagates is_dead to clients, whose hook
        // then calls on_revive; health comes back at 50.
        is_dead = false;
        animator.SetBool("is_dead", false);
        rigid.bodyType = RigidbodyType2D.Dynamic;
        health.current_value = 50;
        death_window.SetActive(false);
    }

    [ClientRpc]
    public void Rpcrevive()
    {
        // Runs on each client and resets the same state directly, without the isLocalPlayer check
        // that on_revive makes.
        is_dead = false;
        animator.SetBool("is_dead", false);
        rigid.bodyType = RigidbodyType2D.Dynamic;
        health.current_value = 50;
        death_window.SetActive(false);
    }

    public void on_revive()
    {
        // Does nothing unless the player is still marked dead and is the local player; otherwise
        // it restores the same state as Cmdrevive.
        if (!is_dead)
            return;

        if (!isLocalPlayer)
            return;

        is_dead = false;
        animator.SetBool("is_dead", false);
        rigid.bodyType = RigidbodyType2D.Dynamic;
        health.current_value = 50;
        death_window.SetActive(false);
    }

    /// <summary>
    /// Used for entering new areas / biomes, tells the player indicator what to show and where to show it
    /// </summary>
    /// <param name="new_area_name"></param>
    public void OnEnterNewArea(string new_area_name)
    {
        // Re-entering the current area does nothing, so repeated triggers don't respawn the
        // indicator.
        if (current_area == new_area_name)
            return;
        current_area = new_area_name;
        
        // find area indicator object and destroy it
        // then spawn a new area indicator object with new name
        GameObject temp_indicator = GameObject.Find("Canvas(Clone)/Area Indicator(Clone)");
        if (temp_indicator)
        {
            Destroy(temp_indicator);
        }

        GameObject canvas = GameObject.Find("Canvas(Clone)");
        temp_indicator = Instantiate(area_indicator_prefab, canvas.transform);
        temp_indicator.GetComponentInChildren<Text>().text = new_area_name;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!isLocalPlayer)
            return;

        if (collision.gameObject.tag == "Enemy" && !is_invincible)
        {
            // The coroutine clears is_invincible after 0.25 seconds. Setting the flag after
            // starting it is fine because the coroutine waits first.
            StartCoroutine(invincible_delay());

            // A slow contact pushes the player along the enemy's direction of travel; a fast one
            // reverses the player's own velocity. Both use enemy_knockback_force.
            if (collision.relativeVelocity.magnitude < 10)
                rigid.velocity = collision.rigidbody.velocity.normalized * enemy_knockback_force;
            else
                rigid.velocity = -rigid.velocity.normalized * enemy_knockback_force;

            is_invincible = true;
            take_damage(collision.gameObject.GetComponent<EnemyController>().damage);
        }
    }

    IEnumerator invincible_delay()
    {
        yield return new WaitForSeconds(0.25f);
        is_invincible = false;
    }

    [ClientRpc]
    public void Rpcadd_exp(float exp_to_add)
    {
        if (!isLocalPlayer)
            return;

        current_exp += exp_to_add;
        current_exp_gui.fillAmount = current_exp / next_level_exp;

        // Loops for multi-level gains. E.g. at level 1 with 0 exp, adding 2000 passes 100 (level
        // 2, threshold 1600), then passes 1600 (level 3, threshold 8100), giving 2 skill points.
        while (current_exp >= next_level_exp)
        {
            level++;
            player_level_gui.text = "Level: " + level;
            next_level_exp = 100 * Mathf.Pow(level, 4);
            current_exp_gui.fillAmount = current_exp / next_level_exp;
            skill_points += 1;
            if (audio_source.isPlaying)
            {
                audio_source.Stop();
            }
            audio_source.clip = levelup;
            audio_source.Play();
        }
    }

    // trying to give the client a sword / weapon
    [Command]
    void Cmdregular_attack(int weapon_id, NetworkInstanceId caster_net_id)
    {
        // Runs on the server. It builds the weapon under the player with the animator settings for
        // the current facing, then spawns it to clients.
        Item local_item;
        Item.look_up(weapon_id, out local_item);

        direction look_dir = direction_facing;
        GameObject temp_object = Instantiate(local_item.world_model, transform.position, Quaternion.identity);
        Animator temp_animator = temp_object.GetComponent<Animator>();
        temp_object.transform.SetParent(transform);

        if (look_dir == direction.South)
            temp_animator.SetBool("south", true);
        else if (look_dir == direction.East)
            temp_animator.SetFloat("horizontal", 1);
        else if (look_dir == direction.West)
            temp_animator.SetFloat("horizontal", -1);
        NetworkServer.Spawn(temp_object);
    }

    // This is where skills are invoked
    [Command]
    public void Cmdcast(int skill_id, NetworkInstanceId caster_net_id
                       ,Vector3 cast_target, bool caster_is_parent, bool cast_on_self
                        , bool add_velocity)
    {
        UnityEngine.Object temp_skill_world_object;
        // The Skill passes the remaining arguments from its own cast(), and the prefab is chosen
        // by skill id.
        Skill.world_skill_lookup(skill_id, out temp_skill_world_object); 

        GameObject temp_caster = ClientScene.FindLocalObject(caster_net_id);
        GameObject temp_skill_world_model;
        // cast_on_self spawns the object at the caster; otherwise cast_target is used as a world
        // position.
        if (cast_on_self)
        {
            temp_skill_world_model = (GameObject)Instantiate(temp_skill_world_object
                                        , temp_caster.transform.position, Quaternion.identity);
        }
        else
        {
            temp_skill_world_model = (GameObject)Instantiate(temp_skill_world_object
                                        , cast_target, Quaternion.identity);
        }


        if (caster_is_parent)
            temp_skill_world_model.transform.SetParent(temp_caster.transform);

        Rigidbody2D temp_rigid = temp_skill_world_model.GetComponent<Rigidbody2D>();
        if (temp_rigid)
        {
            // With add_velocity the target becomes the velocity, so the caller must send an offset
            // rather than a position, as Fireball does.
            if (add_velocity)
                temp_rigid.velocity = cast_target;
        }

        temp_skill_world_model.GetComponent<WorldSkill>().caster = temp_caster;

        // Angle of the target vector; e.g. (0, 1) gives 90 degrees, and the object is then rotated
        // by -90 after the 180 offset.
        float temp_angle = Mathf.Atan2(cast_target.y, cast_target.x) * Mathf.Rad2Deg;
        temp_skill_world_model.transform.Rotate(0, 0, temp_angle - 180);
        
        NetworkServer.Spawn(temp_skill_world_model);
    }

    public void dissconnect()
    {
        // A host disconnects every client and shuts the server down; a client only stops its own
        // connection.
        if (isServer)
        {
            NetworkServer.DisconnectAll();
            NetworkServer.Shutdown();
        }
        else
            NetworkManager.singleton.StopClient();
    }
}
