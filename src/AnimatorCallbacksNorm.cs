/*
 * Lets an animation event destroy its own object locally, with no networking involved.
 */
using UnityEngine;
public class AnimatorCallbacksNorm: MonoBehaviour {
    public void destroy_self() {
        Destroy(gameObject);
    }
}
