using UnityEngine;

/// <summary>
/// Mirrors the static members of UnityEngine.Quaternion. The unclamped variants let t leave [0, 1]
/// and extrapolate past a or b: with a at 0° and b at 30° about one axis, t = 2 gives 60°. Angle
/// returns degrees from 0 to 180, and Dot of two equal unit rotations is 1. Euler applies z first,
/// then x, then y, so the argument order differs from the application order.
/// </summary>
public interface IQuaternion
{
    #region Public Methods
    /// <summary>
    /// <para>The dot product between two rotations.</para>
    /// </summary>
    float Dot(Quaternion a, Quaternion b);

    /// <summary>
    /// <para>Creates a rotation which rotates /angle/ degrees around /axis/.</para>
    /// <param name="angle">Rotation angle expressed in degrees.</param>
    /// <param name="axis">Rotation axis.</param>
    /// </summary>
    Quaternion AngleAxis(float angle, Vector3 axis);

    /// <summary>
    /// <para>Creates a rotation which rotates from /fromDirection/ to /toDirection/.</para>
    /// </summary>
    Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection);

    /// <summary>
    /// <para>Creates a rotation with the specified /forward/ and /upwards/ directions.</para>
    /// <param name="forward">The direction to look in.</param>
    /// <param name="upwards">The vector that defines in which direction up is.</param>
    /// </summary>
    Quaternion LookRotation(Vector3 forward, Vector3 upwards);

    /// <summary>
    /// This uses Vector3.up as the up direction, as Unity's single-argument overload does.
    /// </summary>
    Quaternion LookRotation(Vector3 forward);

    /// <summary>
    /// <para>Spherically interpolates between /a/ and /b/ by t. The parameter /t/ is clamped to the range [0, 1].</para>
    /// <param name="t">The interpolation weight.</param>
    /// </summary>
    Quaternion Slerp(Quaternion a, Quaternion b, float t);

    /// <summary>
    /// <para>Spherically interpolates between /a/ and /b/ by t.</para>
    /// </summary>
    Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t);

    /// <summary>
    /// <para>Interpolates between /a/ and /b/ by t and normalizes the result afterwards. The parameter /t/ is clamped to the range [0, 1].</para>
    /// <param name="t">The interpolation weight.</param>
    /// </summary>
    Quaternion Lerp(Quaternion a, Quaternion b, float t);

    /// <summary>
    /// <para>Interpolates between /a/ and /b/ by /t/ and normalizes the result afterwards.</para>
    /// </summary>
    Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t);

    /// <summary>
    /// <para>Rotates a rotation /from/ towards /to/.</para>
    /// <param name="maxDegreesDelta">The angle in degrees to rotate.</param>
    /// </summary>
    Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta);

    /// <summary>
    /// <para>Returns the Inverse of /rotation/.</para>
    /// </summary>
    Quaternion Inverse(Quaternion rotation);

    /// <summary>
    /// <para>Returns the angle in degrees between two rotations /a/ and /b/.</para>
    /// </summary>
    float Angle(Quaternion a, Quaternion b);

    /// <summary>
    /// <para>Returns a rotation that rotates z degrees around the z axis, x degrees around the x axis, and y degrees around the y axis (in that order).</para>
    /// </summary>
    Quaternion Euler(float x, float y, float z);

    /// <summary>
    /// <para>Returns a rotation that rotates z degrees around the z axis, x degrees around the x axis, and y degrees around the y axis; applied in that order.</para>
    /// <param name="euler">The rotation to apply.</param>
    /// </summary>
    Quaternion Euler(Vector3 euler);
    #endregion
    #region Public Properties

    /// <summary>
    /// <para>The identity rotation (Read Only).</para>
    /// </summary>
    Quaternion identity { get; }
    #endregion
}
