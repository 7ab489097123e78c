/*
 * Tests whether a screen point hits any UI element. One overload tests the mouse position against
 * every raycaster of the current event system; the other tests a given point against one canvas's
 * GraphicRaycaster. Both share one static results list, which is cleared before each raycast.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace QuavaRa
{
    public class UIRaycaster
    {
        private static List<RaycastResult> _results = new List<RaycastResult>();

        public static bool IsPointerOverUIObject()
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);

            eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            _results.Clear();

            EventSystem.current.RaycastAll(eventData, _results);

            return _results.Count > 0;
        }

        public static bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);

            eventData.position = screenPosition;

            // The canvas must have a GraphicRaycaster; only that canvas's graphics are tested.
            GraphicRaycaster raycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();

            _results.Clear();

            raycaster.Raycast(eventData, _results);

            return _results.Count > 0;
        }
    }
}
