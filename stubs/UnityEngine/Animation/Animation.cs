// Stand-in for Unity's animation assets and helpers (Unity is not on these machines): AnimationClip,
// RuntimeAnimatorController, AnimatorOverrideController, the legacy Animation component, Avatar, AvatarBuilder,
// HumanDescription, HumanTrait and AnimatorUtility. Nothing is animated: they keep what is set and play nothing; there is
// no humanoid rig data (HumanTrait has no bones or muscles). A clip has no length; an Animation's clips (_clips, as a
// prefab file sets them) are found by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class RuntimeAnimatorController : Object { }

    public sealed class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> _overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[string name]
        {
            get { AnimationClip clip; return _overrides.TryGetValue(name, out clip) ? clip : null; }
            set { _overrides[name] = value; }
        }
    }

    public sealed class Animation : Behaviour
    {
        AnimationClip[] _clips = new AnimationClip[0];

        public AnimationClip clip { get; set; }
        public AnimationClip GetClip(string name) { return System.Array.Find(_clips, c => c != null && c.name == name); }

        public bool Play() { return false; }
        public bool Play(string animation) { return false; }
        public void Stop() { }
    }

    public class Avatar : Object { }

    public struct HumanDescription { }

    public class AvatarBuilder
    {
        public static Avatar BuildHumanAvatar(GameObject go, HumanDescription humanDescription) { return new Avatar(); }
        public static Avatar BuildGenericAvatar(GameObject go, string rootMotionTransformName) { return new Avatar(); }
    }

    public class HumanTrait
    {
        public static int MuscleCount { get { return 0; } }
        public static string[] MuscleName { get { return new string[0]; } }
        public static int BoneCount { get { return 0; } }
        public static string[] BoneName { get { return new string[0]; } }
        public static int RequiredBoneCount { get { return 0; } }

        public static int MuscleFromBone(int i, int dofIndex) { return -1; }
        public static int BoneFromMuscle(int i) { return -1; }
        public static bool RequiredBone(int i) { return false; }
        public static float GetMuscleDefaultMin(int i) { return 0f; }
        public static float GetMuscleDefaultMax(int i) { return 0f; }
        public static int GetParentBone(int i) { return -1; }
    }

    public class AnimatorUtility
    {
        public static void OptimizeTransformHierarchy(GameObject go, string[] exposedTransforms) { }
        public static void DeoptimizeTransformHierarchy(GameObject go) { }
    }
}
