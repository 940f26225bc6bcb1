// Stand-in for the A* Pathfinding Project's AstarPath component (global namespace, the scene's graph holder). There
// is no graph: every point is walkable, so the nearest position to a point is the point itself, and a graph update
// has nothing to do. The tag names are the ones set on the component, the unnamed ones named as A* names them.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public string[] tagNames;

    public bool isScanning
    {
        get { return false; }
    }

    void Awake()
    {
        active = this;
    }

    public string[] GetTagNames()
    {
        var names = new string[32];
        for (var i = 0; i < names.Length; i++)
        {
            names[i] = tagNames != null && i < tagNames.Length && !string.IsNullOrEmpty(tagNames[i])
                ? tagNames[i]
                : (i == 0 ? "Basic Ground" : "Tag " + i);
        }
        return names;
    }

    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        return new NNInfo { clampedPosition = position };
    }

    public void UpdateGraphs(Bounds bounds)
    {
    }
}
