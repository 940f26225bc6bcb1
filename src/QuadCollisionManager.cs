/*
 * Stores ShapeCollider objects in a QuadTree and answers overlap queries in two phases. First the
 * tree is queried with the query's axis-aligned box. Then a candidate is kept only if any of its
 * shapes passes the exact Overlap test. Insert and Remove are the only members here that change
 * the tree's contents.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuadCollisionManager : IQuadCollisionManager, IQuadCollisionRegistry
{
    private readonly QuadTree<ShapeCollider> _quadTree = new QuadTree<ShapeCollider>(new Vector2(5, 5), 5);

    public void Insert(ShapeCollider quadObject)
    {
        _quadTree.Insert(quadObject);
    }

    public void Remove(ShapeCollider quadObject)
    {
        _quadTree.Remove(quadObject);
    }

    public IEnumerable<ShapeCollider> OverlapShapes(IEnumerable<IShape> shapes)
    {
        // Distinct returns a collider hit by several query shapes only once. The filtering runs
        // when the caller enumerates the result.
        return shapes.SelectMany(shape => OverlapShape(shape)).Distinct();
    }

    public IEnumerable<ShapeCollider> OverlapShape(IShape shape)
    {
        return _quadTree.Query(Overlap.ShapeToAABB(shape))
            .Where(shapeCollider => shapeCollider.Shapes.Any(colliderShape => Overlap.TestShapeShape(colliderShape, shape)));
    }

    public IEnumerable<ShapeCollider> OverlapCircle(Vector3 center, float radius)
    {
        return _quadTree.Query(Overlap.CircleToAABB(center, radius))
            .Where(shapeCollider => shapeCollider.Shapes.Any(colliderShape => Overlap.TestShapeCircle(colliderShape, center, radius)));
    }

    public void OverlapCircle(Vector3 center, float radius, ref List<ShapeCollider> resultList)
    {
        // Clears and refills the caller's list, so one list can be reused across calls; resultList
        // must not be null.
        resultList.Clear();
        var candidates = _quadTree.Query(Overlap.CircleToAABB(center, radius));
        foreach (var candidate in candidates)
        {
            if (candidate.Shapes.Any(collider => Overlap.TestShapeCircle(collider, center, radius)))
            {
                resultList.Add(candidate);
            }
        }
    }

    public IEnumerable<ShapeCollider> OverlapPoint(Vector3 point)
    {
        return _quadTree.Query(Overlap.PointToAABB(point))
            .Where(shapeCollider => shapeCollider.Shapes.Any(colliderShape => Overlap.TestShapePoint(colliderShape, point)));
    }
}
