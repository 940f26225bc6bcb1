/*
 * Exposes indexed humanoid muscle and bone data: names, counts, bone-to-muscle mapping, default
 * muscle ranges, parent bones and required bones.
 */
using UnityEngine;

public interface IHumanTrait {
   int MuscleFromBone(int i, int dofIndex);
   int BoneFromMuscle(int i);
   bool RequiredBone(int i);
   float GetMuscleDefaultMin(int i);
   float GetMuscleDefaultMax(int i);
   int GetParentBone(int i);
   int MuscleCount { get; }
   string[] MuscleName { get; }
   int BoneCount { get; }
   string[] BoneName { get; }
   int RequiredBoneCount { get; }
}
