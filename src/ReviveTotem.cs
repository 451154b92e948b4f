/*
 * Using it clears the dead flag on every player in the networked player list.
 */
using UnityEngine;
using UnityEngine.Networking;

[CreateAssetMenu(menuName = "Items/ReviveTotem")]
public class ReviveTotem : Item
{
    public override void use()
    {
        foreach(GameObject  client in NetworkController.players)
        {
            client.GetComponent<Player>().is_dead = false;
        }
    }
}
