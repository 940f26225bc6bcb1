/*
 * Defines a trapezoid in the XZ plane. Its near edge of width NearWidth sits at local x = 0, and
 * its far edge of width FarWidth sits Length ahead, both centred on z = 0. Sizes and Offset are
 * stored unscaled and multiplied by the transform's lossyScale when read. Corners are recomputed
 * from the transform on every read, and TriangleA and TriangleB split the shape for the overlap
 * tests.
 */
using UnityEngine;

public class Quadrilateral : MonoBehaviour, IShape
{
    [SerializeField] private float _nearWidth = 3f;
    [SerializeField] private float _farWidth = 5f;
    [SerializeField] private float _length = 5f;
    [SerializeField] private float _rotation;
    [SerializeField] private Vector2 _offset;

    public float NearWidth
    {
        get { return _nearWidth * transform.lossyScale.z; }
        // The setters divide by the current scale, so reading back straight after a set returns
        // the value given.
        set { _nearWidth = value / transform.lossyScale.z; }
    }

    public float FarWidth
    {
        get { return _farWidth * transform.lossyScale.z; }
        set { _farWidth = value / transform.lossyScale.z; }
    }

    public float Length
    {
        get { return _length * transform.lossyScale.x; }
        set { _length = value / transform.lossyScale.x; }
    }

    public float Rotation
    {
        get { return _rotation; }
        set { _rotation = value; }
    }

    public Vector2 Offset
    {
        get { return new Vector2(_offset.x * transform.lossyScale.x, _offset.y * transform.lossyScale.z); }
        set { _offset = new Vector2(value.x / transform.lossyScale.x, value.y / transform.lossyScale.z); }
    }

    public Vector3 A
    {
        get
        {
            // Rotation turns the corner about the offset point, then the whole shape turns by the
            // transform's yaw only, so the transform's pitch and roll don't affect the corners.
            // With the defaults, a transform at the origin and unit scale, the corners are A
            // (0,0,-1.5), B (5,0,-2.5), C (5,0,2.5) and D (0,0,1.5).
            return transform.position +
                   Quaternion.AngleAxis(transform.rotation.eulerAngles.y, Vector3.up) *
                   (Offset.ToVector3XZ() + Quaternion.AngleAxis(Rotation, Vector3.up) * new Vector3(0, 0, -NearWidth / 2f));
        }
    }

    public Vector3 B
    {
        get
        {
            return transform.position +
                   Quaternion.AngleAxis(transform.rotation.eulerAngles.y, Vector3.up) *
                   (Offset.ToVector3XZ() + Quaternion.AngleAxis(Rotation, Vector3.up) * new Vector3(Length, 0, -FarWidth / 2f));
        }
    }

    public Vector3 C
    {
        get
        {
            return transform.position +
                   Quaternion.AngleAxis(transform.rotation.eulerAngles.y, Vector3.up) *
                   (Offset.ToVector3XZ() + Quaternion.AngleAxis(Rotation, Vector3.up) * new Vector3(Length, 0, FarWidth / 2f));
        }
    }

    public Vector3 D
    {
        get
        {
            return transform.position + Quaternion.AngleAxis(transform.rotation.eulerAngles.y, Vector3.up) *
                   (Offset.ToVector3XZ() + Quaternion.AngleAxis(Rotation, Vector3.up) * new Vector3(0, 0, NearWidth / 2f));
        }
    }

    /// <summary>
    /// Each read allocates a new array, and both triangles share the A–C diagonal.
    /// </summary>
    public Vector3[] TriangleA { get { return new[] { A, B, C }; } }
    public Vector3[] TriangleB { get { return new[] { C, D, A }; } }
}
