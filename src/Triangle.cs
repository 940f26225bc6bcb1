/*
 * Defines a triangle in the XZ plane, with apex A at the offset point and base B–C of width Width
 * lying Length ahead, centred on the apex. Width and Length are scaled by the transform's
 * lossyScale z and x when read. Rotation turns B and C about A, then the whole triangle follows
 * the transform's yaw and position.
 */
using UnityEngine;

public class Triangle : MonoBehaviour, IShape
{
    [SerializeField] private float _width = 5f;
    [SerializeField] private float _length = 5f;
    [SerializeField] private float _rotation;
    [SerializeField] private Vector2 _offset;

    public float Width
    {
        get { return _width * transform.lossyScale.z; }
        set { _width = value / transform.lossyScale.z; }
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

    /// <summary>
    /// With the defaults, a transform at the origin and unit scale, the vertices are A (0,0,0), B
    /// (5,0,-2.5) and C (5,0,2.5).
    /// </summary>
    public Vector3 A { get { return transform.position +
            Quaternion.AngleAxis(transform.rotation.eulerAngles.y, Vector3.up) *
            Offset.ToVector3XZ();      }}

    public Vector3 B { get { return transform.position +
            Quaternion.AngleAxis(transform.rotation.eulerAngles.y, Vector3.up) *
            (Offset.ToVector3XZ() + Quaternion.AngleAxis(Rotation, Vector3.up) * new Vector3(Length, 0, -Width / 2f)); } }

    public Vector3 C { get { return transform.position +
            Quaternion.AngleAxis(transform.rotation.eulerAngles.y, Vector3.up) *
            (Offset.ToVector3XZ() + Quaternion.AngleAxis(Rotation, Vector3.up) * new Vector3(Length, 0, Width / 2f)); } }
}
