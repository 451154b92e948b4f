/*
 * Removes this component at Awake when its object has no RectTransform, so it stays only on UI
 * elements.
 */
using UnityEngine;

public class LabUIScalar : MonoBehaviour {
    Canvas canvas;
    const float scalar = 1f;

    private void Awake() {
        if (!GetComponent<RectTransform>())
            Destroy(this);
    }

    public delegate void derp(int herp);

    void Start() { }
}
