/*
 * When the local player's own object enters this trigger, that player is told it has entered the
 * named area.
 */
using UnityEngine;

public class NewAreaTrigger : MonoBehaviour {

    [SerializeField]
    private string area_name;
    void OnTriggerEnter2D(Collider2D other_collider)
    {
        if (other_collider.tag == "Player" && other_collider.gameObject == Player.local_player.gameObject)
        {
            Player.local_player.OnEnterNewArea(area_name);
        }
    }
}
