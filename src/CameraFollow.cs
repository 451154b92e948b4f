/*
 * Eases this camera toward the local player after other updates each frame, at a fixed depth, and
 * destroys the camera if its target is gone.
 */
using UnityEngine;
using UnityEngine.UI;

class CameraFollow: MonoBehaviour {
    const int z_position = -10;
    [SerializeField]
    Transform target = null;
    [SerializeField]
    float smooth_amount = 1;

    // Use this for initialization
    void Start() {
        target = Player.local_player.transform;
    }

    // Update is called once per frame
    void LateUpdate() {
        if (!target) {
            Destroy(gameObject);
            Debug.LogError("Camera object on screen with no target: " + GetInstanceID());
            return;
        }
        // smooth_amount is the Lerp fraction: 1 snaps to the target, 0.1 closes a tenth of the gap
        // each frame.
        transform.position = Vector2.Lerp(transform.position, target.position, smooth_amount);
        // The Vector2 assignment leaves z at 0, so z is set back to -10 to keep the camera in
        // front of the scene.
        transform.position = new Vector3(transform.position.x, transform.position.y, z_position);
    }

}
