/*
 * Abstract base for skill assets. It holds display text, cost, level and targeting flags, and a
 * static map from skill id to world_object prefab that network code uses to find prefabs by id.
 * OnEnable rebuilds the tooltip and registers non-passive prefabs, and level_up calls it again so
 * subclasses refresh their tooltips. Subclasses supply the collision handlers that WorldSkill
 * invokes on the server.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

//Skills will be mostly handled async, graphics run locally but network still recieves damage

public abstract class Skill : ScriptableObject
{
    /// <summary>
    /// Numbering starts at 1, so Fire is 1 and Poison is 8; a value of 0 matches no named member.
    /// </summary>
    public enum damage_types: int { Fire=1, Water, Earth, Wind, Arcane, Physical, Shadow, Poison}

    //User facing info
    public string skill_name;
    public string description;
    public string tool_tip;

    //Backend stuff
    public float mana_cost;
    public float cooldown;
    public int id;
    public byte current_level;
    public byte max_level;
    public bool effects_allies;
    public bool effects_enemies;
    public bool peircing;
    public bool caster_is_parent;
    public bool is_passive;
    public damage_types type;

    //Client side only
    public Sprite icon;
    public GameObject world_object;


    /// <summary>
    /// This map is shared by every Skill asset. Keys are skill ids and values are world_object
    /// prefabs.
    /// </summary>
    private static Dictionary<int, Object> world_skills = new Dictionary<int, Object>();

    public abstract void on_world_model_collide(GameObject colliding_object, GameObject skill_world_object);
    public abstract void on_collide_ally(UnitController colliding_ally, GameObject skill_world_object);
    public abstract void on_collide_enemy(UnitController colliding_enemy, GameObject skill_world_object);

    protected virtual void OnEnable()
    {
        tool_tip = skill_name + "  Lvl: " + current_level + " / " + max_level + "\n \n" + description;
        // A prefab already stored under any id is skipped, so skills sharing one world_object
        // register only the first id. Dictionary.Add throws if the id is already present with a
        // different prefab.
        if(!world_skills.ContainsValue(world_object) && !is_passive) world_skills.Add(id, world_object);
    }

    public virtual bool level_up()
    {
        if (current_level < max_level)
        {
            current_level++;
            // Re-running the virtual OnEnable rebuilds the tooltip with the new level and
            // reapplies subclass additions. Registration is skipped because the prefab is already
            // stored.
            OnEnable();
            return true;
        }
        else return false;
    }

    public virtual bool cast()
    {
        //Check player mana, remove & cancel if not enough
        if (!Player.local_player.spend_mana(mana_cost)) return false;

        return true;
    }

    public static void world_skill_lookup(int world_skill_id, out UnityEngine.Object skill_lookup_result)
    {
        // On a missing id, the out value is left null, every network connection is dropped and the
        // editor is paused, but the caller still receives null.
        if (!world_skills.TryGetValue(world_skill_id, out skill_lookup_result))
        {
            NetworkServer.DisconnectAll();
            Debug.LogError("Could not load skill prefab, skill id: " + world_skill_id);
            Debug.Break();
        }
    }
}
