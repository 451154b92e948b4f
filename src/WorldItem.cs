using UnityEngine;
using UnityEngine.Networking;


public class WorldItem: NetworkBehaviour
{
    [SerializeField]
    private Item item = null;

    [SyncVar]
    public int id = -1;
    public byte amount = 1;

    /// <summary>
    /// Pickup: the server runs the item's pickup hook and removes this object across the network;
    /// the colliding player gets the amount on its own peer.
    /// </summary>
    void OnTriggerEnter2D(Collider2D colliding_object)
    {
        if (!item)
            return;
        
        if (colliding_object.tag == "Player")
        {
            if (isServer)
                item.on_pickup();
            colliding_object.GetComponent<Player>().add_item(item, amount);
            if (isServer)
                NetworkServer.Destroy(this.gameObject);
        }
    }

    void Start ()
    {
        // Scene-placed items supply id from their asset; spawned ones resolve the asset from the
        // synced id.
        if (!item)
        {
            Item.look_up(id,out item);
        }
        else
        {
            id = item.id;
        }

        GetComponent<SpriteRenderer>().sprite = item.inv_icon;
    }
}
