// Stands in for UnityEngine.EventSystems.EventSystem and UIBehaviour. There is no UI raycasting here: what is under the
// pointer is whatever the start or a test puts in UnityEngine.StandIn.UIFeed.PointerOverObject (null = nothing).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        GameObject selected;

        // The last enabled one, as in Unity. A scene without one gets one made here, so the calls that the code
        // makes on EventSystem.current don't fail in a scene built without it.
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => !s);
                if (systems.Count == 0) new GameObject("EventSystem").AddComponent<EventSystem>();
                return systems.Count > 0 ? systems[systems.Count - 1] : null;
            }
        }

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (this.selected == selected) return;
            this.selected = selected;
        }

        public bool IsPointerOverGameObject() { return UnityEngine.StandIn.UIFeed.PointerOverObject != null; }
        public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            GameObject over = UnityEngine.StandIn.UIFeed.PointerOverObject;
            if (over != null) raycastResults.Add(new RaycastResult { gameObject = over, screenPosition = eventData.position });
        }

        protected override void OnEnable() { systems.Remove(this); systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); }
    }
}

namespace UnityEngine.StandIn
{
    // What the stand-in's EventSystem reports as being under the pointer; set by the start or a test.
    public static class UIFeed
    {
        public static GameObject PointerOverObject;
    }
}
