/*
 * A draggable UI window that can start hidden and can close on Escape. While dragged it moves by
 * the pointer's offset since the last event. It also tracks one open content panel and forwards
 * the disconnect and quit button callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

public class Window : MonoBehaviour, IDragHandler, IBeginDragHandler
{

    [SerializeField]
    private bool start_closed = false,
                 esc_closes   = false,
                 moveable     = true;

    [SerializeField]
    private GameObject window_content = null;
    
    /// <summary>
    /// Last pointer position; OnBeginDrag sets it so that the first OnDrag moves by the offset
    /// since the press.
    /// </summary>
    Vector3 mouse_delta;

    private void Start()
    {
        if (start_closed)
            this.gameObject.SetActive(false);

    }

    public void OnBeginDrag(PointerEventData event_data)
    {
        mouse_delta = Input.mousePosition;
    }

    public void OnDrag(PointerEventData event_data)
    {
        if (moveable == false)
            return;

        // Example: last pointer (100, 50) and current (110, 45) move the window by (10, -5), then
        // (110, 45) is stored for the next event.
        mouse_delta = Input.mousePosition - mouse_delta;
        this.transform.position = new Vector3(this.transform.position.x + mouse_delta.x, this.transform.position.y + mouse_delta.y, this.transform.position.z);
        mouse_delta = Input.mousePosition;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && esc_closes)
            close_window();
    }

    public void close_window()
    {
        this.gameObject.SetActive(false);
    }

    public void close_window(string relative_path)
    {
		try
		{
			// GameObject.Find returns null for missing or inactive objects, so this exception
			// means there was nothing to close.
			GameObject.Find(relative_path).SetActive(false);
		}
		catch (System.NullReferenceException)
		{
			Debug.Log("object at: " + relative_path + " doesnt exist or is disabled");
		}
    }

    public void open_window_content(GameObject content)
    {
        content.SetActive(true);
        window_content = content;
    }

    public void close_window_content()
    {
        if (!window_content)
            return;

        window_content.SetActive(false);
        window_content = null;
    }

    public void dissconnect_callback()
    {
        NetworkController.dissconnect_player();
    }

    public void quit_app_callback()
    {
        GameController.quit_app();
    }
}
