/*
 * Describes a circle on its GameObject's horizontal plane, with radius and offset stored in local
 * units and exposed in world units scaled by lossyScale. Center rotates the offset by the
 * transform's yaw only and adds the position. Offset and Center cache their results, recomputing
 * only when the stored offset, lossy scale, position or rotation has changed since the last
 * computation.
 */
using UnityEngine;

public class Circle : MonoBehaviour, IShape {
    [SerializeField]
    private Vector2 _offset;
    private Vector3 	_position_cached;
    private Quaternion 	_rotation_cached;
    private Vector3 	_center_cached;
    private Vector3 	_scale_cached;
    private Vector2 	_offset_cached;
    private Vector2		_precaculatedOffset_cached;
    private Vector2		_centerOffset_cached;
    [SerializeField]
    private float		_radius = 5;

    /// <summary>
    /// Only the x scale applies: with _radius 5 and lossyScale.x 2 this returns 10, and setting 10
    /// stores 5 back.
    /// </summary>
    public float Radius {
        get {
            return _radius * transform.lossyScale.x;
        }
        set {
            _radius = value / transform.lossyScale.x;
        }
    }

    /// <summary>
    /// x scales by lossyScale.x and y by lossyScale.z: _offset (1, 1) under scale (2, 1, 3) gives
    /// (2, 3). A refresh here updates the scale and offset snapshots but not the position or
    /// rotation snapshots.
    /// </summary>
    public Vector2 Offset {
        get {
            if (!ShouldUpdateCache) {
                return _offset_cached;
            }
            var lossyScale = transform.lossyScale;
            _scale_cached = lossyScale;
            _offset_cached = new Vector2(
                _offset.x * lossyScale.x,
                _offset.y * lossyScale.z);
            _precaculatedOffset_cached = _offset;
            return _offset_cached;
        }
        set {
            _offset = new Vector2(
                value.x / transform.lossyScale.x,
                value.y / transform.lossyScale.z);
        }
    }

    public Vector3 Center {
        get {
            var offset = Offset;
            // Offset may have just refreshed the snapshots that ShouldUpdateCache checks, so the
            // offset behind the last center is compared too. Otherwise a scale change first seen
            // by Offset would return a stale center.
            if (!ShouldUpdateCache && _centerOffset_cached == offset) {
                return _center_cached;
            }
            var currentPosition = transform.position;
            var currentRotation = transform.rotation;
            _position_cached = currentPosition;
            _rotation_cached = currentRotation;
            _centerOffset_cached = offset;
            // Only the y Euler angle is applied, so tilt about x or z never lifts the center off
            // the plane.
            _center_cached = currentPosition
                + Quaternion.AngleAxis(currentRotation.eulerAngles.y, Vector3.up)
                    * offset.ToVector3XZ();
            return _center_cached;
        }
    }

    private bool ShouldUpdateCache {
        get {
             return _precaculatedOffset_cached != _offset
            	|| _scale_cached != transform.lossyScale
            	|| _position_cached != transform.position
            	|| _rotation_cached != transform.rotation;
        }
    }
}
