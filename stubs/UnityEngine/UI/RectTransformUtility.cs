// Stand-in for Unity's UnityEngine.RectTransformUtility (Unity is not on these machines): screen and rectangle
// conversions done for real, with a null camera meaning a screen-space overlay canvas (screen = world x, y).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Screen points become rays (a camera's, or with no camera a ray from z -100 along +z at the
    /// screen x, y), meet the rectangle's plane and are brought into its local space; bounds and
    /// flips work on pivots, anchors and world corners.
    /// </summary>
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }

        /// <summary>
        /// Returns the point unchanged here, unlike Unity, which snaps it to whole pixels on a
        /// pixel-perfect canvas.
        /// </summary>
        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) { return point; }

        /// <summary>
        /// Returns the rect unchanged, with no pixel snapping.
        /// </summary>
        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) { return rectTransform.rect; }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            var ray = ScreenPointToRay(cam, screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float distance;
            worldPoint = Vector3.zero;
            if (!plane.Raycast(ray, out distance)) return false;
            worldPoint = ray.GetPoint(distance);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            return cam != null ? cam.ScreenPointToRay(screenPos) : new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : new Vector2(worldPoint.x, worldPoint.y);
        }

        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var corners = new Vector3[4];
            var points = new List<Vector3>();
            foreach (var r in child.GetComponentsInChildren<RectTransform>())
            {
                r.GetWorldCorners(corners);
                foreach (var c in corners) points.Add(root.InverseTransformPoint(c));
            }
            if (points.Count == 0) return new Bounds(Vector3.zero, Vector3.zero);
            var b = new Bounds(points[0], Vector3.zero);
            foreach (var p in points) b.Encapsulate(new Bounds(p, Vector3.zero));
            return b;
        }

        public static Bounds CalculateRelativeRectTransformBounds(Transform trans)
        {
            return CalculateRelativeRectTransformBounds(trans, trans);
        }

        public static void FlipLayoutOnAxis(RectTransform rect, int axis, bool keepPositioning, bool recursive)
        {
            if (rect == null) return;
            if (recursive)
                for (var i = 0; i < rect.childCount; i++) FlipLayoutOnAxis(rect.GetChild(i) as RectTransform, axis, false, true);
            var pivot = rect.pivot; pivot[axis] = 1f - pivot[axis]; rect.pivot = pivot;
            if (keepPositioning) return;
            var pos = rect.anchoredPosition; pos[axis] = -pos[axis]; rect.anchoredPosition = pos;
            var min = rect.anchorMin; var max = rect.anchorMax; var t = min[axis];
            min[axis] = 1f - max[axis]; max[axis] = 1f - t;
            rect.anchorMin = min; rect.anchorMax = max;
        }

        public static void FlipLayoutAxes(RectTransform rect, bool keepPositioning, bool recursive)
        {
            if (rect == null) return;
            if (recursive)
                for (var i = 0; i < rect.childCount; i++) FlipLayoutAxes(rect.GetChild(i) as RectTransform, false, true);
            rect.pivot = Swap(rect.pivot); rect.sizeDelta = Swap(rect.sizeDelta);
            if (keepPositioning) return;
            rect.anchoredPosition = Swap(rect.anchoredPosition);
            rect.anchorMin = Swap(rect.anchorMin); rect.anchorMax = Swap(rect.anchorMax);
        }

        static Vector2 Swap(Vector2 v) { return new Vector2(v.y, v.x); }
    }
}
