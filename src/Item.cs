/*
 * Base for item assets: each enabled asset builds its tooltip and registers itself by id in a
 * static table, and look_up resolves ids back to assets.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

public abstract class Item : ScriptableObject
{
    public enum type
    {
        Ingredient = 1, Construction = 2, Consumable = 3, Armor = 4, Weapon = 5, Quest = 6
    }

    /// <summary>
    /// For an unknown id the result stays null, so the server disconnects all clients, logs the id
    /// and pauses the editor.
    /// </summary>
    public static void look_up(int item_id, out Item lookup_result)
    {
        Items.TryGetValue(item_id, out lookup_result);
        if(!lookup_result)
        {
            NetworkServer.DisconnectAll();
            Debug.LogError("Could not load item, item id: " + item_id);
            Debug.Break();
        }

    }

    private static Dictionary<int, Item> Items = new Dictionary<int, Item>();

    public string item_name;
    public string tool_tip;
    public string description;

    public Sprite inv_icon;
    public GameObject world_model;

    public type item_type;

    public byte max_stack_amount;

    public int id;
    public abstract void use();
    public bool is_equipment = false;
    
    protected virtual void OnEnable()
    {
        tool_tip = item_name + "\n \n" + description;
        // The first asset enabled with a given id keeps the slot; later duplicates are not
        // registered.
        if (!Items.ContainsKey(id))
            Items.Add(id, this);
    }

    public virtual void on_pickup()
    {

    }
}
