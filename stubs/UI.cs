// Stand-in for the Unity engine: the UI components, pointer events, events and scene loading.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type;
        public float fillAmount = 1;
        public bool raycastTarget = true;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }

        public InputButton button;
        public Vector2 position;
        public GameObject pointerDrag;
        public List<GameObject> hovered = new List<GameObject>();

        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active_scene;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return active_scene; }

        internal static void reset()
        {
            active_scene = new Scene();
            activeSceneChanged = null;
        }

        /// <summary>
        /// Removes the scene's objects but those kept by DontDestroyOnLoad, then makes the named scene
        /// the active one.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            // Objects are destroyed and the scene changes during the call itself, while Unity
            // completes LoadScene in the next frame; no scene content is loaded.
            foreach (GameObject game_object in Engine.objects.ToArray())
                if (!game_object.transform.parent && !game_object.keep_on_load)
                    Engine.destroy_now(game_object);
            Scene previous = active_scene;
            active_scene = new Scene { name = sceneName };
            activeSceneChanged?.Invoke(previous, active_scene);
        }
    }
}
