/*
 * Keeps each inserted object in one node of a tree of rectangles. _nodeOf maps each object to its
 * node, so removal and re-placement need no search. Insert places the object and subscribes to its
 * bounds changes; the handler takes the object out of its node and places it again from the root.
 * Placement first grows the root until it covers the bounds, then walks down, splitting full
 * leaves on the way, and stops at the first node none of whose children holds the whole bounds.
 * Nodes are never removed, so the tree never shrinks.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A region quadtree that grows to fit what is inserted. Each object sits in the smallest node
/// whose area holds its bounds; a node with more than maxObjectsPerLeaf objects splits into four
/// while its quarters are at least minLeafSize. Objects are re-placed when their bounds change.
/// </summary>
public class QuadTree<T> : IQuadTree<T> where T : class, IQuadObject<T>
{
    /// <summary>
    /// Children is null for a leaf and otherwise holds four quarters, in the order smaller-y left,
    /// smaller-y right, larger-y left, larger-y right; Grow relies on this order.
    /// </summary>
    private class Node
    {
        public readonly Rect Area;
        public readonly List<T> Objects = new List<T>();
        public Node[] Children;

        public Node(Rect area)
        {
            Area = area;
        }
    }

    private readonly Vector2 _minLeafSize;
    private readonly int _maxObjectsPerLeaf;
    /// <summary>
    /// The node holding each object; Place sets it, and Split and Remove update it.
    /// </summary>
    private readonly Dictionary<T, Node> _nodeOf = new Dictionary<T, Node>();
    private Node _root;

    public QuadTree(Vector2 minLeafSize, int maxObjectsPerLeaf)
    {
        _minLeafSize = minLeafSize;
        _maxObjectsPerLeaf = maxObjectsPerLeaf;
    }

    public void Insert(T quadObject)
    {
        Place(quadObject);
        // Subscribing after Place means a bounds change arrives only once the object has a node
        // for OnBoundsChanged to look up.
        quadObject.BoundsChanged += OnBoundsChanged;
    }

    public void Remove(T quadObject)
    {
        Node node;
        if (_nodeOf.TryGetValue(quadObject, out node))
        {
            node.Objects.Remove(quadObject);
            _nodeOf.Remove(quadObject);
            quadObject.BoundsChanged -= OnBoundsChanged;
        }
    }

    public List<T> Query(Rect bounds)
    {
        var result = new List<T>();
        if (_root != null)
        {
            Query(_root, bounds, result);
        }
        return result;
    }

    private void OnBoundsChanged(T quadObject)
    {
        // The old node stays even when it is left empty; Place overwrites the _nodeOf entry with
        // the new node.
        _nodeOf[quadObject].Objects.Remove(quadObject);
        Place(quadObject);
    }

    private void Place(T quadObject)
    {
        var bounds = quadObject.Bounds;
        if (_root == null)
        {
            // The first object sets the root's corner, and each side is at least minLeafSize:
            // bounds (10,10,1,1) with minLeafSize (4,4) give a root of (10,10,4,4).
            _root = new Node(new Rect(bounds.xMin, bounds.yMin,
                Mathf.Max(bounds.width, _minLeafSize.x), Mathf.Max(bounds.height, _minLeafSize.y)));
        }
        // Each Grow doubles the root toward bounds, so this loop ends once the root covers bounds
        // on every side.
        while (!Holds(_root.Area, bounds))
        {
            Grow(bounds);
        }

        var node = _root;
        while (true)
        {
            // The check comes before the add, so a leaf splits when a new object arrives while it
            // already holds maxObjectsPerLeaf, e.g. the fifth object when that is 4; Split may
            // decline, leaving the leaf over the limit.
            if (node.Children == null && node.Objects.Count >= _maxObjectsPerLeaf)
            {
                Split(node);
            }
            // Holds counts edges, so bounds lying on a shared edge fit two quarters and Find takes
            // the earlier one; bounds crossing a quarter line fit none and stay in this node.
            var child = node.Children == null ? null : System.Array.Find(node.Children, c => Holds(c.Area, bounds));
            if (child == null)
            {
                break;
            }
            node = child;
        }
        node.Objects.Add(quadObject);
        _nodeOf[quadObject] = node;
    }

    /// <summary>
    /// Doubles the root toward bounds, the old root becoming one quarter of the new one.
    /// </summary>
    private void Grow(Rect bounds)
    {
        var area = _root.Area;
        var left = bounds.xMin < area.xMin;
        var down = bounds.yMin < area.yMin;
        var oldRoot = _root;
        _root = new Node(new Rect(left ? area.xMin - area.width : area.xMin, down ? area.yMin - area.height : area.yMin,
            area.width * 2, area.height * 2));
        _root.Children = Quarters(_root.Area);
        // The index follows Quarters' order: growing left puts the old root in a right quarter
        // (+1), growing down puts it in an upper one (+2). Root (0,0,4,4) and bounds at x -3 give
        // a new root (-4,0,8,8) with the old root as quarter 1.
        _root.Children[(down ? 2 : 0) + (left ? 1 : 0)] = oldRoot;
    }

    private void Split(Node node)
    {
        var half = new Vector2(node.Area.width / 2, node.Area.height / 2);
        // A node of (0,0,4,4) with minLeafSize (4,4) has halves of 2, so it stays a leaf.
        if (half.x < _minLeafSize.x || half.y < _minLeafSize.y)
        {
            return;
        }
        node.Children = Quarters(node.Area);
        var objects = node.Objects.ToArray();
        node.Objects.Clear();
        foreach (var quadObject in objects)
        {
            // Objects move only one level down here; a quarter that ends up holding many of them
            // is split on a later Place.
            var child = System.Array.Find(node.Children, c => Holds(c.Area, quadObject.Bounds));
            var target = child ?? node;
            target.Objects.Add(quadObject);
            _nodeOf[quadObject] = target;
        }
    }

    private static Node[] Quarters(Rect area)
    {
        var w = area.width / 2;
        var h = area.height / 2;
        return new[]
        {
            new Node(new Rect(area.xMin, area.yMin, w, h)),
            new Node(new Rect(area.xMin + w, area.yMin, w, h)),
            new Node(new Rect(area.xMin, area.yMin + h, w, h)),
            new Node(new Rect(area.xMin + w, area.yMin + h, w, h))
        };
    }

    private static void Query(Node node, Rect bounds, List<T> result)
    {
        // Every child lies inside its parent's area, so a node that does not touch the query
        // prunes its whole subtree.
        if (!Touches(node.Area, bounds))
        {
            return;
        }
        foreach (var quadObject in node.Objects)
        {
            if (Touches(quadObject.Bounds, bounds))
            {
                result.Add(quadObject);
            }
        }
        if (node.Children != null)
        {
            foreach (var child in node.Children)
            {
                Query(child, bounds, result);
            }
        }
    }

    private static bool Holds(Rect area, Rect bounds)
    {
        return bounds.xMin >= area.xMin && bounds.xMax <= area.xMax && bounds.yMin >= area.yMin && bounds.yMax <= area.yMax;
    }

    /// <summary>
    /// Overlap that counts touching edges, so a zero-size rect on an object's edge still finds it.
    /// </summary>
    private static bool Touches(Rect a, Rect b)
    {
        return a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax;
    }
}
