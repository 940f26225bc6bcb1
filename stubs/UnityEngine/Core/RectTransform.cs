// Stand-in for Unity's UnityEngine.RectTransform (Unity is not on these machines): holds the layout values that are set;
// rect comes from sizeDelta, the anchors on the parent's rect and the pivot; nothing is laid out.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Rect rect
        {
            get
            {
                var p = ParentRect();
                var size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, new Vector2(p.width, p.height));
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference(); }
            set { var r = AnchorReference(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }

        /// <summary>
        /// An array shorter than four entries throws here; Unity logs an error and returns without
        /// filling it.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        Rect ParentRect() { var p = parent as RectTransform; return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect; }

        Vector2 AnchorReference()
        {
            var p = ParentRect();
            return new Vector2(p.x + p.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
                               p.y + p.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
        }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition; localRotation = old.localRotation; localScale = old.localScale;
            var p = old.parent;
            if (p != null) { var i = old.GetSiblingIndex(); p.children[i] = this; }
            SetParentField(p);
            foreach (var c in old.children) { children.Add(c); c.SetParentField(this); }
            old.destroyed = true;
        }
    }
}
