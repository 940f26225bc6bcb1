/*
 * Finds shape colliders that overlap shapes, a circle or a point. The second circle overload
 * writes into a caller-supplied list instead of returning a sequence.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IQuadCollisionManager
{
    IEnumerable<ShapeCollider> OverlapShapes(IEnumerable<IShape> shapes);

    IEnumerable<ShapeCollider> OverlapShape(IShape shape);

    IEnumerable<ShapeCollider> OverlapCircle(Vector3 center, float radius);

    IEnumerable<ShapeCollider> OverlapPoint(Vector3 point);

    void OverlapCircle(Vector3 center, float radius, ref List<ShapeCollider> resultList);
}
