/*
 * Declares building humanoid or generic avatars from a GameObject.
 */
using UnityEngine;

public interface IAvatarBuilder {
Avatar BuildHumanAvatar(GameObject go, HumanDescription monoHumanDescription);
Avatar BuildGenericAvatar(GameObject go, string rootMotionTransformName);
}
