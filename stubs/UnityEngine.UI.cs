// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events),
// its scene management (UnityEngine.SceneManagement) and audio mixer namespace (UnityEngine.Audio),
// plain: texts, images, buttons, toggles and sliders hold their values; a button calls its
// listeners when clicked while enabled; the event system finds the UI under a screen point by the
// objects' anchored rectangles.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityHost;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void Invoke() { foreach (Action a in listeners.ToList()) a(); }
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) => listeners.Add(call);
        public void Invoke(T value) { foreach (Action<T> a in listeners.ToList()) a(value); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }
        internal const float pixelDragThreshold = 10f;

        void OnEnable() => current = this;

        /// <summary>
        /// Unity goes through each canvas's raycaster and sorts the hits by depth, while this stub
        /// tests each Graphic's own screen rectangle and leaves the hits in object order.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (GameObject go in Engine.objects.ToList())
            {
                var g = go.GetComponent<UnityEngine.UI.Graphic>();
                if (g == null || !g.raycastTarget || !g.Running || !(go.transform is RectTransform rt)) continue;
                var (min, max) = rt.ScreenRect();
                Vector2 p = eventData.position;
                if (p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && max.x > min.x && max.y > min.y)
                    raycastResults.Add(new RaycastResult { gameObject = go });
            }
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        /// <summary>
        /// Empty here, unlike Unity, which resizes the RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Button : UIBehaviour, IPointerClickHandler
    {
        public UnityEvent onClick { get; } = new UnityEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            // Checks only enabled; Unity's Button also needs to be active and interactable, a flag
            // this stub lacks.
            if (enabled) onClick.Invoke();
        }
    }

    public class Toggle : UIBehaviour
    {
        bool on;
        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : UIBehaviour
    {
        float current;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();
        public float value
        {
            get => current;
            // No minimum, maximum or whole-number rounding here, unlike Unity, which clamps the
            // value to the slider's range, 0 to 1 by default.
            set { if (current == value) return; current = value; onValueChanged.Invoke(value); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
        /// <summary>As in Unity, the scene is loaded at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}

namespace UnityEngine.Audio
{
    /// <summary>The game imports this namespace but names nothing in it.</summary>
    public class AudioMixer : Object { }
}
