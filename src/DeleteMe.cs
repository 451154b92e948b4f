/*
 * Shows or hides one shared tutorial window, which is held in a static field.
 */
using UnityEngine;

public class DeleteMe: MonoBehaviour {

    public static GameObject tutorial_window = null;
	
    public void toggle_window()
    {
        tutorial_window.SetActive(!tutorial_window.activeInHierarchy);
    }
}
