/*
 * Uses AnimatorUtility to collapse a GameObject's transform hierarchy, keeping the listed
 * transforms exposed, or to restore the full hierarchy.
 */
using UnityEngine;

public class DiAnimatorUtility : IAnimatorUtility {
    public DiAnimatorUtility() { }
    public void OptimizeTransformHierarchy(GameObject go, string[] exposedTransforms) 
    {
        AnimatorUtility.OptimizeTransformHierarchy(go, exposedTransforms);
    }
    public void DeoptimizeTransformHierarchy(GameObject go) 
    {
        AnimatorUtility.DeoptimizeTransformHierarchy(go);
    }   
}
