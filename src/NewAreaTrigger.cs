using UnityEngine;

public class NewAreaTrigger : MonoBehaviour {

    [SerializeField]
    private string area_name;
    void OnTriggerEnter2D(Collider2D other_collider)
    {
        if (other_collider.tag == "Player")
        {
            // Fires for any player, but always notifies the local player.
            Player.local_player.OnEnterNewArea(area_name);
        }
    }
}
