/*
 * Exposes Unity's humanoid bone and muscle tables through IHumanTrait by forwarding every call to
 * the static HumanTrait class.
 */
using UnityEngine;

public class DiHumanTrait : IHumanTrait
{
    /// <summary>
    /// i is a bone index into BoneName, and dofIndex picks one of its rotation axes. The result
    /// indexes MuscleName, or is -1 when that axis has no muscle.
    /// </summary>
    public int MuscleFromBone(int i, int dofIndex)
    {
        return HumanTrait.MuscleFromBone(i, dofIndex);
    }

    public int BoneFromMuscle(int i)
    {
        return HumanTrait.BoneFromMuscle(i);
    }
    public bool RequiredBone(int i)
    {
        return HumanTrait.RequiredBone(i);
    }

    public float GetMuscleDefaultMin(int i) 
    { 
        return HumanTrait.GetMuscleDefaultMin(i); 
    }

    public float GetMuscleDefaultMax(int i) 
    { 
        return HumanTrait.GetMuscleDefaultMax(i); 
    }

    public int GetParentBone(int i) 
    { 
        return HumanTrait.GetParentBone(i); 
    }

    public int MuscleCount { get { return HumanTrait.MuscleCount; } }
    public string[] MuscleName { get { return HumanTrait.MuscleName; } }
    public int BoneCount { get { return HumanTrait.BoneCount; } }
    public string[] BoneName { get { return HumanTrait.BoneName; } }
    public int RequiredBoneCount { get { return HumanTrait.RequiredBoneCount; } }
    
}
