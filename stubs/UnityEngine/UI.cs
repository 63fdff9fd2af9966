// Stand-in for the Unity engine, so that the scripts run here: the UI components, scenes by build
// index, and pointer events for touch controls. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int activeIndex = -1;

        /// <summary>A scene is code that builds its objects; this registers it for a build index.</summary>
        public static void Register(int buildIndex, Action build) => scenes[buildIndex] = build;

        public static Scene GetActiveScene() => new Scene { buildIndex = activeIndex };

        /// <summary>Told after a scene's Awakes and before its Starts.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Loaded() => sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);

        /// <summary>
        /// Removes every object of the old scene, builds the new one and calls Awake on its
        /// scripts by execution order, then in the order created. Asked during a frame, it loads at
        /// the frame's end.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class PointerEventData
    {
        /// <summary>The screen point of the pointer.</summary>
        public Vector2 position { get; set; }
    }

    public static class ExecuteEvents
    {
        /// <summary>A pointer event, "down", "drag" or "up", at a screen point on an active UI object.</summary>
        public static void Pointer(GameObject target, string phase, Vector2 position)
        {
            if (!target.activeInHierarchy) return;
            PointerEventData data = new PointerEventData { position = position };
            foreach (Component handler in target.components.ToArray())
            {
                if (handler is Behaviour behaviour && !behaviour.enabled) continue;
                if (phase == "down" && handler is IPointerDownHandler down) down.OnPointerDown(data);
                else if (phase == "drag" && handler is IDragHandler drag) drag.OnDrag(data);
                else if (phase == "up" && handler is IPointerUpHandler up) up.OnPointerUp(data);
            }
        }
    }
}
