/*
 * Lets an animation event remove this networked object on every client through the server.
 */
using UnityEngine;
using UnityEngine.Networking;

public class AnimatorCallbacks: NetworkBehaviour {
    public void network_destroy_self() {
        NetworkServer.Destroy(gameObject);
    }
}
