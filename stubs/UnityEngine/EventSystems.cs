// Stands in for UnityEngine.EventSystems: the scene's EventSystem and pointer data. Nothing is ever under the pointer here:
// the host drives the UI by calling handlers, so no UI element takes a touch from the map.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> s_enabled = new List<EventSystem>();

        // The first enabled EventSystem; null when the scene has none.
        public static EventSystem current
        {
            get
            {
                s_enabled.RemoveAll(e => e == null);
                return s_enabled.Count > 0 ? s_enabled[0] : null;
            }
        }

        void OnEnable() { if (!s_enabled.Contains(this)) s_enabled.Add(this); }
        void OnDisable() { s_enabled.Remove(this); }

        public bool IsPointerOverGameObject() => false;
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
