// Stand-in for Unity's UnityEngine.EventSystems.EventSystem and input modules (Unity is not on these machines):
// no input reaches the UI, so a raycast finds nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// RaycastAll only empties the list, GetLastPointerEventData gives null and currentInputModule
    /// is never set, so the UI sees no hits, pointers or input module.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold { get; set; }
        public BaseInputModule currentInputModule { get; private set; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }

        protected override void OnEnable() { if (current == null) current = this; }
        protected override void OnDisable() { if (current == this) current = null; }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        protected PointerEventData GetLastPointerEventData(int id) { return null; }
    }

    public static class ExecuteEvents
    {
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root == null ? null : root.transform; t != null; t = t.parent)
                foreach (var c in t.GetComponents<Component>())
                    if (c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled)) return t.gameObject;
            return null;
        }
    }
}
