/*
 * This trigger ends the game for the local player once they reach it holding at least three
 * artifacts. It freezes the player and swaps the camera's music for a clip. It then pins the
 * camera on this object and starts this object's animator; derp shows the local player's win
 * window.
 */
using UnityEngine;

public class EndGameChecker : MonoBehaviour
{
    [SerializeField]
    private AudioClip derp_clip = null;

    void OnTriggerEnter2D(Collider2D other_collider)
    {
        // Any object tagged Player passes this test, but the artifact check and the freeze both
        // use the local player, not the one that entered.
        if (other_collider.tag == "Player")
        {
            if (Player.local_player.artifacts_collected >= 3)
            {
                Player.local_player.enabled = false;
                Player.local_player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                Player.local_player.GetComponent<Animator>().SetFloat("walk_horizontal", 0);
                Player.local_player.GetComponent<Animator>().SetFloat("walk_vertical", 0);
                Player.local_player.GetComponent<AudioSource>().enabled = false;
                GameObject.Find("Main Camera(Clone)").GetComponent<AudioSource>().clip = derp_clip;
                GameObject.Find("Main Camera(Clone)").GetComponent<AudioSource>().Play();
                GameObject.Find("Main Camera(Clone)").GetComponent<CameraFollow>().enabled = false;
                Camera.main.transform.position = new Vector3(transform.position.x, transform.position.y, -10f);
                GetComponent<Animator>().enabled = true;
            }
        }
    }

    public void derp()
    {
        Player.local_player.win_window.SetActive(true);

    }
}
