// Stand-in for Unity's UnityEngine.UI layout groups and LayoutRebuilder (Unity is not on these machines):
// they hold their settings; nothing is laid out.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Layout groups only hold settings; the horizontal input pass collects the active
    /// RectTransform children, without Unity's ignore-layout check.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                var rect = transform.GetChild(i) as RectTransform;
                if (rect != null && rect.gameObject.activeInHierarchy) m_RectChildren.Add(rect);
            }
        }

        public abstract void CalculateLayoutInputVertical();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputVertical() { }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputVertical() { }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
        public Vector2 spacing { get; set; }
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        public override void CalculateLayoutInputVertical() { }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing here; Unity rebuilds the layout at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
