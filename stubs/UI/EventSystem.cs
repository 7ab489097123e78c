// Stand-in for the Unity engine's UI event system, Canvas and GraphicRaycaster (UnityEngine.EventSystems, UnityEngine, UnityEngine.UI), written for this project's calls only.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

        public EventSystem eventSystem { get; private set; }

        /// <summary>Screen position of the pointer.</summary>
        public Vector2 position { get; set; }
    }

    /// <summary>A graphic under the pointer, found by a raycaster.</summary>
    public struct RaycastResult
    {
        public GameObject gameObject;
        public UI.GraphicRaycaster module;
    }

    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> _enabled = new List<EventSystem>();

        [SerializeField] private int _pixelDragThreshold = 10;

        /// <summary>The most recently enabled event system that is still enabled, or null.</summary>
        public static EventSystem current
        {
            get
            {
                _enabled.RemoveAll(e => e == null);
                return _enabled.Count > 0 ? _enabled[_enabled.Count - 1] : null;
            }
        }

        /// <summary>Pixels a pointer may move before a press counts as a drag.</summary>
        public int pixelDragThreshold { get { return _pixelDragThreshold; } set { _pixelDragThreshold = value; } }

        private void OnEnable() { _enabled.Remove(this); _enabled.Add(this); }

        private void OnDisable() { _enabled.Remove(this); }

        /// <summary>Clears the list, then each enabled raycaster adds the graphics under the pointer.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (UI.GraphicRaycaster raycaster in UI.GraphicRaycaster.AllLive()) raycaster.Raycast(eventData, raycastResults);
        }
    }
}

namespace UnityEngine
{
    /// <summary>The root of a UI; a GraphicRaycaster beside it finds the graphics under it.</summary>
    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    /// <summary>Finds the enabled graphics under its own object (its canvas) that hold a screen point.</summary>
    public class GraphicRaycaster : MonoBehaviour
    {
        private static readonly List<GraphicRaycaster> _enabled = new List<GraphicRaycaster>();

        private void OnEnable() { _enabled.Remove(this); _enabled.Add(this); }

        private void OnDisable() { _enabled.Remove(this); }

        internal static List<GraphicRaycaster> AllLive()
        {
            _enabled.RemoveAll(r => r == null);
            return _enabled.FindAll(r => r.isActiveAndEnabled);
        }

        public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (Graphic graphic in Graphic.AllLive())
            {
                Transform t = graphic.transform;
                while (t != null && !ReferenceEquals(t, transform)) t = t.parent;
                if (t != null && graphic.Contains(eventData.position))
                {
                    resultAppendList.Add(new RaycastResult { gameObject = graphic.gameObject, module = this });
                }
            }
        }
    }
}
