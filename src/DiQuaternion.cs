/*
 * Forwards rotation math to Unity's static Quaternion functions so callers can use them through an
 * IQuaternion instance. Each method returns Unity's result unchanged, and the class holds no
 * state.
 */
using UnityEngine;

public class DiQuaternion : IQuaternion {
  public DiQuaternion () {
  }

  public float Dot (Quaternion a, Quaternion b) {
    return Quaternion.Dot (a, b);
  }

  public Quaternion AngleAxis (float angle, Vector3 axis) {
    return Quaternion.AngleAxis (angle, axis);
  }

  public Quaternion FromToRotation (Vector3 fromDirection, Vector3 toDirection) {
    return Quaternion.FromToRotation (fromDirection, toDirection);
  }

  public Quaternion LookRotation (Vector3 forward, Vector3 upwards) {
    return Quaternion.LookRotation (forward, upwards);
  }

  public Quaternion LookRotation (Vector3 forward) {
    return Quaternion.LookRotation (forward);
  }

  /// <summary>
  /// Slerp clamps t to 0..1, while SlerpUnclamped lets t go past either end and extrapolate. Lerp
  /// and LerpUnclamped split the same way.
  /// </summary>
  public Quaternion Slerp (Quaternion a, Quaternion b, float t) {
    return Quaternion.Slerp (a, b, t);
  }

  public Quaternion SlerpUnclamped (Quaternion a, Quaternion b, float t) {
    return Quaternion.SlerpUnclamped (a, b, t);
  }

  public Quaternion Lerp (Quaternion a, Quaternion b, float t) {
    return Quaternion.Lerp (a, b, t);
  }

  public Quaternion LerpUnclamped (Quaternion a, Quaternion b, float t) {
    return Quaternion.LerpUnclamped (a, b, t);
  }

  /// <summary>
  /// Turns from toward to by at most maxDegreesDelta degrees. With 90 degrees between them and a
  /// delta of 30, the result is 30 degrees along the way.
  /// </summary>
  public Quaternion RotateTowards (Quaternion from, Quaternion to, float maxDegreesDelta) {
    return Quaternion.RotateTowards (from, to, maxDegreesDelta);
  }

  public Quaternion Inverse (Quaternion rotation) {
    return Quaternion.Inverse (rotation);
  }

  public float Angle (Quaternion a, Quaternion b) {
    return Quaternion.Angle (a, b);
  }

  public Quaternion Euler (float x, float y, float z) {
    return Quaternion.Euler (x, y, z);
  }

  public Quaternion Euler (Vector3 euler) {
    return Quaternion.Euler (euler);
  }

  public Quaternion identity {
    get {
      return Quaternion.identity;
    }
  }
}
