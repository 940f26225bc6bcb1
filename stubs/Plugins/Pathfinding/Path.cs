// Stand-in for the A* Pathfinding Project's paths and nearest-node queries (Pathfinding.Path, ABPath, OnPathDelegate,
// NNConstraint, NNInfo). Paths are not pooled, so Claim and Release keep nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public bool error;
        public List<Vector3> vectorPath = new List<Vector3>();

        public void Claim(object o)
        {
        }

        public void Release(object o, bool silent)
        {
        }
    }

    public class ABPath : Path
    {
        public Vector3 originalStartPoint;
    }

    public class NNConstraint
    {
        public bool distanceXZ;
        public bool constrainTags;
        public bool constrainWalkability;
        public int tags;
    }

    public struct NNInfo
    {
        public Vector3 clampedPosition;
    }
}
