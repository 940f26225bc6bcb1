// Stand-in for the A* Pathfinding Project's Seeker component (global namespace): every path is the straight line from
// start to end, handed to the callback on the next frame, as a computed path would come; none is handed to a
// destroyed Seeker.
using System.Collections.Generic;
using Pathfinding;
using UniRx;
using UnityEngine;

public class Seeker : MonoBehaviour
{
    public int traversableTags = -1;

    public Path StartPath(Vector3 start, Vector3 end)
    {
        return StartPath(start, end, null);
    }

    public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
    {
        return StartPath(start, end, callback, -1);
    }

    public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback, int graphMask)
    {
        var path = new ABPath { originalStartPoint = start, vectorPath = new List<Vector3> { start, end } };
        return StartPath(path, callback, graphMask);
    }

    public Path StartPath(Path p, OnPathDelegate callback, int graphMask)
    {
        MainThreadDispatcher.Post(_ =>
        {
            if (this != null && callback != null)
            {
                callback(p);
            }
        }, null);
        return p;
    }
}
