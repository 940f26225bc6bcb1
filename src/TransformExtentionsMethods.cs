/*
 * Extension helpers for Unity Transforms. They search by name, enumerate direct and nested
 * children, copy or reset position, rotation and scale, read and write single axes of world or
 * local position, get and set Euler pitch, yaw and roll, and union the bounds of descendant
 * colliders. The single-axis setters read the position, change one field of that copy and assign
 * it back, because the property returns a Vector3 value and not a reference.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public static class TransformExtentionsMethods {

    /// <summary>
    /// Pre-order depth-first search. It checks this transform's own name first, so a root match
    /// wins, then each child subtree in sibling order. It returns null when no node matches.
    /// </summary>
    public static Transform FindInChildren(this Transform @this, string name) {
        if (@this.name == name) {
            return @this;
        }

        // Enumerating a Transform yields its direct children typed as object, hence the cast.
        foreach (var child in @this) {
            var result = ((Transform)child).FindInChildren(name);
            if (result != null) {
                return result;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds all children in this transforms hierarchy.
    /// </summary>
    /// <returns>The children.</returns>
    /// <param name="this">This.</param>
    public static IEnumerable<Transform> ChildrenRecursive(this
        Transform @this) {
        // Yields all direct children first, then each child's full descendant list in turn. For a
        // root with children A (which has A1) and B, the order is A, B, A1. The sequence is lazy
        // and is rebuilt on every enumeration.
        return @this.Children()
            .Concat(@this.Children().SelectMany(g => g.ChildrenRecursive()));
    }

    public static IEnumerable<Transform> Children(this Transform @this) {
        // Exposes the transform's child enumerator as a typed sequence of direct children only.
        return @this.GetEnumerator().GetIEnumerable().Cast<Transform>();
    }

    /// <summary>
    /// Position and rotation are copied in world space, but scale is copied as local scale.
    /// </summary>
    public static void SetTransform(this Transform @this, Transform rhs) {
        @this.transform.position = rhs.position;
        @this.transform.rotation = rhs.rotation;
        @this.transform.localScale = rhs.localScale;
    }

    /// <summary>
    /// Copies the children into a list, so the result no longer changes if the hierarchy changes
    /// later.
    /// </summary>
    public static List<Transform> ChildList(this Transform t) {
        return t.Children().ToList();
    }

    /// <summary>
    /// Resets the transform relative to its parent, so its world placement still follows the
    /// parent.
    /// </summary>
    public static void Clear(this Transform @this) {
        @this.transform.localPosition = Vector3.zero;
        @this.transform.localRotation = Quaternion.identity;
        @this.transform.localScale = Vector3.one;
    }

    public static void ClearLocalPositionAndRotation(this Transform @this) {
        @this.transform.localPosition = Vector3.zero;
        @this.transform.localRotation = Quaternion.identity;
    }

    public static void SetLocalX(this Transform @this, float x) {
        var v = @this.localPosition;
        v.x = x;
        @this.localPosition = v;
    }

    public static void SetLocalY(this Transform @this, float y) {
        var v = @this.localPosition;
        v.y = y;
        @this.localPosition = v;
    }

    public static void SetLocalZ(this Transform @this, float z) {
        var v = @this.localPosition;
        v.z = z;
        @this.localPosition = v;
    }

    public static float GetX(this Transform @this) {
        return @this.position.x;
    }

    public static float GetY(this Transform @this) {
        return @this.position.y;
    }

    public static float GetZ(this Transform @this) {
        return @this.position.z;
    }

    /// <summary>
    /// This is the world-space counterpart of SetLocalX. Under a rotated or scaled parent, it can
    /// change more than one local axis.
    /// </summary>
    public static void SetX(this Transform @this, float x) {
        var v = @this.position;
        v.x = x;
        @this.position = v;
    }

    public static void SetY(this Transform @this, float y) {
        var v = @this.position;
        v.y = y;
        @this.position = v;
    }

    public static void SetZ(this Transform @this, float z) {
        var v = @this.position;
        v.z = z;
        @this.position = v;
    }

    public static float GetPitch(this Transform @this) {
        // This won't always work because Euler angles is insufficient to
        // describe any Quaternion rotation. See Unity docs here: 
        // http://docs.unity3d.com/ScriptReference/Quaternion-eulerAngles.html 
        return @this.rotation.eulerAngles.x;
    }

    public static float GetYaw(this Transform @this) {
        // This won't always work because Euler angles is insufficient to
        // describe any Quaternion rotation. See Unity docs here: 
        // http://docs.unity3d.com/ScriptReference/Quaternion-eulerAngles.html
        return @this.rotation.eulerAngles.y;
    }

    public static float GetRoll(this Transform @this) {
        // This won't always work because Euler angles is insufficient to
        // describe any Quaternion rotation. See Unity docs here: 
        // http://docs.unity3d.com/ScriptReference/Quaternion-eulerAngles.html
        return @this.rotation.eulerAngles.z;
    }

    /// <summary>
    /// Offsets along world X, e.g. position (1,2,3) shifted by 2 becomes (3,2,3).
    /// </summary>
    public static void ShiftX(this Transform @this, float x) {
        @this.position = @this.position.ShiftX(x);
    }

    public static void ShiftY(this Transform @this, float y) {
        @this.position = @this.position.ShiftY(y);
    }

    public static void ShiftZ(this Transform @this, float z) {
        @this.position = @this.position.ShiftZ(z);
    }

    public static void SetPitch(this Transform @this, float pitch) {
        // The other two angles come from eulerAngles, and the triple it picks among equivalent
        // ones decides the rebuilt rotation.
        var v = @this.rotation.eulerAngles;
        v.x = pitch;
        @this.rotation = Quaternion.Euler(v);
    }

    public static void SetYaw(this Transform @this, float yaw) {
        var v = @this.rotation.eulerAngles;
        v.y = yaw;
        @this.rotation = Quaternion.Euler(v);
    }

    public static void SetRoll(this Transform @this, float roll) {
        var v = @this.rotation.eulerAngles;
        v.z = roll;
        @this.rotation = Quaternion.Euler(v);
    }

    public static void SetLocalScale(this Transform @this, float scale) {
        // Sets a uniform scale, e.g. 2 gives (2,2,2).
        @this.localScale = Vector3.one * scale;
    }

    public static void SetParentAndResetScale(
        this Transform @this,
        Transform parent
    ) {
        // By default SetParent keeps the world position and adjusts localScale to keep the world
        // size. Restoring the saved local scale instead lets the world size follow the new parent.
        var localScale = @this.localScale;
        @this.SetParent(parent);
        @this.localScale = localScale;
    }

    // Returns the bounds of all colliders of all descendants.
    public static Bounds GetColliderBoundsOfChildren(this Transform go) {
        // By default this includes the transform's own colliders but only active ones.
        var cols = go.GetComponentsInChildren<Collider>();
        if (cols.Length > 0) {
            // The union starts from the first collider's bounds, because an empty Bounds would
            // pull the union toward the origin.
            var bounds = cols[0].bounds;
            for (int i = 1, size = cols.Length; i < size; ++i) {
                bounds.Encapsulate(cols[i].bounds);
            }
            return bounds;
        }
        // With no colliders, this returns a zero-size Bounds at the origin.
        return new Bounds();
    }
}
