// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic (Unity is not on these machines):
// holds color and material; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        readonly List<UnityAction> layoutCallbacks = new List<UnityAction>();
        readonly List<UnityAction> materialCallbacks = new List<UnityAction>();
        readonly List<UnityAction> verticesCallbacks = new List<UnityAction>();

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public void RegisterDirtyLayoutCallback(UnityAction action) { layoutCallbacks.Add(action); }
        public void UnregisterDirtyLayoutCallback(UnityAction action) { layoutCallbacks.Remove(action); }
        public void RegisterDirtyMaterialCallback(UnityAction action) { materialCallbacks.Add(action); }
        public void UnregisterDirtyMaterialCallback(UnityAction action) { materialCallbacks.Remove(action); }
        public void RegisterDirtyVerticesCallback(UnityAction action) { verticesCallbacks.Add(action); }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { verticesCallbacks.Remove(action); }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
