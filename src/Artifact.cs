/*
 * A collectible item: picking it up adds one to the artifact count of every player in the
 * networked player list, and using it does nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

[CreateAssetMenu(menuName = "Items/Artifact")]
public class Artifact : Item
{
    public override void on_pickup()
    {
        foreach (GameObject client in NetworkController.players)
        {
            Player player = client.GetComponent<Player>();
            player.artifacts_collected = (byte)(player.artifacts_collected + 1);
        }
    }

    public override void use()
    {

    }

}
