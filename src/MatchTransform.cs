/*
 * Copies the followed transform's world position onto this object every frame.
 */
using UnityEngine;

public class MatchTransform : MonoBehaviour
{
    public Transform followTransform;
    private void Start() {}

    /// <summary>
    /// Runs after every Update, so this frame's target movement is already applied.
    /// </summary>
    private void LateUpdate()
    {
        transform.position = followTransform.position;
	}
}
