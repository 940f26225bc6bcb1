/*
 * Declares optimizing a GameObject's transform hierarchy while keeping the named transforms
 * exposed, and undoing that.
 */
using UnityEngine;

public interface IAnimatorUtility {
void OptimizeTransformHierarchy(GameObject go, string[] exposedTransforms);
void DeoptimizeTransformHierarchy(GameObject go);
}
