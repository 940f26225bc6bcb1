/*
 * Builds Avatar assets for a GameObject hierarchy by forwarding to AvatarBuilder. Humanoid avatars
 * come from a HumanDescription bone mapping, and generic ones are keyed on the named root-motion
 * transform.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiAvatarBuilder : IAvatarBuilder
{
    public DiAvatarBuilder()
    {
    }
    public Avatar BuildHumanAvatar(GameObject go, HumanDescription monoHumanDescription)
    {
        return AvatarBuilder.BuildHumanAvatar(go, monoHumanDescription);
    }
    public Avatar BuildGenericAvatar(GameObject go, string rootMotionTransformName)
    {
        return AvatarBuilder.BuildGenericAvatar(go, rootMotionTransformName);
    }
}
