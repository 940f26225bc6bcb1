/*
 * Computes axis-aligned bounds and 2D overlap tests for Circle, Triangle and Quadrilateral shapes.
 * ShapeToAABB and the TestShape* methods dispatch on the concrete shape type, using as-casts or
 * GetType checks. Several branches map shape vertices from the XZ plane to 2D with XZToXY.
 * Quadrilaterals are handled as their two triangles, and triangle tests come down to edge-edge
 * crossings plus point-in-triangle containment. Calls between these tests are routed through the
 * Overlap class, and RayCircleIntersections returns zero to two points where a ray meets a circle.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class Overlap_Template
{
	/// <summary>
	/// Returns the axis aligned rectangle that contains all the given shapes.
	/// </summary>
	/// <param name="shapes">Shapes.</param>
	public static Rect ShapesToAABB(IList<IShape> shapes)
	{
		// Seeds the box with the first shape and widens it with each of the others. An empty list
		// fails at shapes[0], so callers must pass at least one shape.
		var aabb = ShapeToAABB(shapes[0]);

		for (int i = 1; i < shapes.Count; ++i)
		{
			// Each edge of the running box only moves outward: boxes spanning x 0..2 and x 1..4
			// merge into x 0..4.
			var bb = ShapeToAABB(shapes[i]);
			aabb.xMin = Mathf.Min(aabb.xMin, bb.xMin);
			aabb.xMax = Mathf.Max(aabb.xMax, bb.xMax);
			aabb.yMin = Mathf.Min(aabb.yMin, bb.yMin);
			aabb.yMax = Mathf.Max(aabb.yMax, bb.yMax);
		}

		return aabb;
	}

	/// <summary>
	/// Returns the axis aligned rectangle that contains the point
	/// </summary>
	public static Rect PointToAABB(Vector2 point)
	{
		// A zero-size rect lets a single point feed the same AABB-based broad phase as the shapes.
		return new Rect(point, Vector2.zero);
	}

	/// <summary>
	/// Returns the shape as Axis Aligned bounding box
	/// </summary>
	public static Rect ShapeToAABB(IShape shape)
	{
		// Types are tried in the order circle, quadrilateral, triangle. Any other IShape gets an
		// empty Rect at the origin, which ShapesToAABB then merges like any other box.
		var circle = shape as Circle;
		if (circle != null) return Overlap.CircleToAABB(circle);

		var quadrilateral = shape as Quadrilateral;
		if (quadrilateral != null) return Overlap.QuadrilateralToAABB(quadrilateral);		

		var triangle = shape as Triangle;
		if (triangle != null) return Overlap.TriangleToAABB(triangle);

		return new Rect();
	}

	/// <summary>
	/// Returns the circle as axis aligned bounding box
	/// </summary>
	public static Rect CircleToAABB(Circle circle)
	{
		return Overlap.CircleToAABB(circle.Center, circle.Radius);
	}

	/// <summary>
	/// Returns the circle as axis aligned bounding box
	/// </summary>
	public static Rect CircleToAABB(Vector2 center, float radius)
	{
		// The box spans one diameter on each axis, so radius 2 gives a 4 by 4 rect.
		float diameter = radius * 2;

		return new Rect(center.ShiftX(-radius).ShiftY(-radius), new Vector2(diameter, diameter));
	}

	/// <summary>
	/// Returns the triangle as axis aligned bounding box
	/// </summary>
	public static Rect TriangleToAABB(Triangle triangle)
	{
		// Vector3.Min and Max work per component, so the corners need not be vertices. The y
		// component is ignored and world z becomes the rect's y. For example, A=(0,0,0), B=(2,5,1)
		// and C=(-1,0,3) give x -1..2 and y 0..3.
		Vector3 min = Vector3.Min(Vector3.Min(triangle.A, triangle.B), triangle.C);
		Vector3 max = Vector3.Max(Vector3.Max(triangle.A, triangle.B), triangle.C);

		return Rect.MinMaxRect(min.x, min.z, max.x, max.z);
	}

	/// <summary>
	/// Returns the quadrilateral as axis aligned bounding box
	/// </summary>
	public static Rect QuadrilateralToAABB(Quadrilateral quadrilateral)
	{
		// The same per-component reduction as TriangleToAABB, over all four corners.
		Vector3 min = Vector3.Min(Vector3.Min(Vector3.Min(quadrilateral.A, quadrilateral.B), quadrilateral.C), quadrilateral.D);
		Vector3 max = Vector3.Max(Vector3.Max(Vector3.Max(quadrilateral.A, quadrilateral.B), quadrilateral.C), quadrilateral.D);

		return Rect.MinMaxRect(min.x, min.z, max.x, max.z);
	}


	public static bool TestShapeCircle(IShape shape, Vector2 point, float radius)
	{
		// Null is rejected up front, while a non-null shape of an unrecognised type falls through
		// to false.
		if (shape == null)
			throw new System.ArgumentNullException("shape");

		var circle = shape as Circle;
		if (circle != null)
		{
			// The circle's center is read as a Vector3, and its x and z are compared with the
			// point's x and y.
			Vector3 center = circle.Center;
			return Overlap.TestCircleCircle(point.x, point.y, radius, center.x, center.z, circle.Radius);
		}

		var quadrilateral = shape as Quadrilateral;
		if (quadrilateral != null)
		{
			return Overlap.TestCircleQuadrilateral(point, radius, quadrilateral.TriangleA, quadrilateral.TriangleB);
		}

		var triangle = shape as Triangle;
		if (triangle != null)
		{
			// Triangle vertices are mapped from the XZ plane with XZToXY before the 2D test.
			return Overlap.TestCircleTriangle(point, radius, triangle.A.XZToXY(), triangle.B.XZToXY(), triangle.C.XZToXY());
		}

		return false;
	}

	public static bool TestShapeShape(IShape shapeA, IShape shapeB)
	{
		// Types are matched exactly here. A subclass of Quadrilateral or Triangle passed as shapeA
		// falls through to false, whereas the Circle branch uses an as-cast and accepts
		// subclasses. A null shapeA throws from GetType.
		Type shapeAType = shapeA.GetType();
		Type shapeBType = shapeB.GetType();

		// If shapeA is a circle, call TestShapeCircle with point = shapeA.Center and radius
		var circleA = shapeA as Circle;
		if (circleA != null) return Overlap.TestShapeCircle(shapeB, circleA.Center, circleA.Radius);

		if (shapeAType == typeof(Quadrilateral))
		{
			// Each pair is cast and reordered to fit the parameter types of the Overlap test it
			// calls.
			if (shapeBType == typeof(Circle)) return Overlap.TestCircleQuadrilateral(((Circle)shapeB), ((Quadrilateral)shapeA));
			if (shapeBType == typeof(Quadrilateral)) return Overlap.TestQuadrilateralQuadrilateral(((Quadrilateral)shapeB), ((Quadrilateral)shapeA));
			if (shapeBType == typeof(Triangle)) return Overlap.TestTriangleQuadrilateral(((Triangle)shapeB), ((Quadrilateral)shapeA));
		}

		if (shapeAType == typeof(Triangle))
		{
			if (shapeBType == typeof(Circle)) return Overlap.TestCircleTriangle(((Circle)shapeB), ((Triangle)shapeA));
			if (shapeBType == typeof(Quadrilateral)) return Overlap.TestTriangleQuadrilateral(((Triangle)shapeA), ((Quadrilateral)shapeB));
			if (shapeBType == typeof(Triangle)) return Overlap.TestTriangleTriangle(((Triangle)shapeA), ((Triangle)shapeB));
		}

		return false;
	}

	public static bool TestShapePoint(IShape shape, Vector2 point)
	{
		if (shape == null)
			throw new System.ArgumentNullException("shape");

		var circle = shape as Circle;
		if (circle != null) return Overlap.TestPointCircle(point, circle.Center.XZToXY(), circle.Radius);

		var quadrilateral = shape as Quadrilateral;
		if (quadrilateral != null) return Overlap.TestPointQuadrilateral(point, quadrilateral);

		var triangle = shape as Triangle;
		if (triangle != null) return Overlap.TestPointTriangle(point, triangle.A, triangle.B, triangle.C);

		return false;
	}

	/// <summary>
	/// Tests the circle circle overlap.
	/// </summary>
	/// <returns><c>true</c>, if the circles overlap, <c>false</c> otherwise.</returns>
	/// <param name="a">The first circle.</param>
	/// <param name="b">The second circle.</param>
	public static bool TestCircleCircle(Circle a, Circle b)
	{
		// Compares the squared center distance with the squared radius sum, which avoids a square
		// root, using x and z. The test is strict, so touching circles don't count: centers 5
		// apart with radii 2 and 3 give 25 < 25, which is false.
		return ((a.Center.x - b.Center.x) * (a.Center.x - b.Center.x) +
				(a.Center.z - b.Center.z) * (a.Center.z - b.Center.z) <
					(a.Radius + b.Radius) * (a.Radius + b.Radius));
	}

	public static bool TestCircleCircle(float x1, float y1, float r1, float x2, float y2, float r2)
	{
		// The same strict squared-distance test, on plain x and y coordinates.
		return ((x1 - x2) * (x1 - x2) +
				(y1 - y2) * (y1 - y2) <
				(r1 + r2) * (r1 + r2));
	}

	public static bool TestLineLine(Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4)
	{
		// Index 0 is x and index 1 is y. The result depends only on d, na and nb. After the flip
		// below makes d non-negative, it is true only when na and nb both lie in [0, d]; when d is
		// 0, both must be 0 too.
		float Ax = v4[1] - v3[1];
		float Bx = v4[0] - v3[0];
		float Cx = v2[0] - v1[0];

		float Ay = v4[1] - v3[1];
		float By = v4[0] - v3[0];
		float Cy = v2[1] - v1[1];

		float d  =  Ay * Cx - By * Cy;
		float na =  Bx * (v1[1] - v3[1]) - Ax * (v1[0] - v3[0]);
		float nb =  Cx * (v1[1] - v3[1]) - Cy * (v1[0] - v3[0]);

		if (d < 0)
		{
			d  = -d;
			na = -na;
			nb = -nb;
		}

		return (0 <= na) && (na <= d) && (0 <= nb) && (nb <= d);
	}

	/// <summary>
	/// Returns the z component of the 3D cross product of the two vectors; its sign gives the turn
	/// direction from lhs to rhs.
	/// </summary>
	public static float Vector2Cross(float lhsx,float lhsy, float rhsx, float rhsy)
	{
		return lhsx * rhsy - lhsy * rhsx;
	}


	public static bool IsTriangleClockwise(Vector2 a, Vector2 b, Vector2 c)
	{
		Vector2 sideA = b - a;
		Vector2 sideB = c - a;
		// A negative cross product means the turn a, b, c is clockwise in a y-up frame; a(0,0),
		// b(0,1), c(1,0) gives -1. Collinear points give 0 and count as not clockwise.
		return Vector2Cross(sideA.x, sideA.y, sideB.x, sideB.y) < 0f;
	}

	/// <summary>
	/// Tests whether the point lies inside of the triangle.
	/// </summary>
	public static bool TestPointTriangle(Vector2 p, Vector2[] t)
	{
		// The array must hold at least three points, and only the first three are used.
		return Overlap.TestPointTriangle(p, t[0], t[1], t[2]);
	}

	public static bool TestPointTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c)
	{
		// Swapping a and b reverses the winding, so every triangle is tested clockwise and one
		// sign check serves both windings.
		if (!IsTriangleClockwise(a, b, c))
		{
			var tmp = a;
			a = b;
			b = tmp;
		}

		// Each line is the edge function of one edge, and the point is inside when all three are
		// non-negative, so points on an edge or vertex count as inside. For a(0,0), b(0,1), c(1,0)
		// and p(0.2,0.2), the values are 0.2, 0.6 and 0.2.
		return ((b.y - a.y) * (p.x - a.x) - (b.x - a.x) * (p.y - a.y) >= 0 &&
				(c.y - b.y) * (p.x - b.x) - (c.x - b.x) * (p.y - b.y) >= 0 &&
				(a.y - c.y) * (p.x - c.x) - (a.x - c.x) * (p.y - c.y) >= 0);
	}

	public static bool TestTriangleTriangle(Triangle a, Triangle b)
	{
		return Overlap.TestTriangleTriangle(a.A, a.B, a.C, b.A, b.B, b.C);
	}

	public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector2 a2, Vector2 b0, Vector2 b1, Vector2 b2)
	{
		// The nine calls pair every edge of the first triangle with every edge of the second, and
		// any crossing proves overlap.
		if (TestLineLine(a0, a1, b0, b1)) return true;
		if (TestLineLine(a0, a1, b0, b2)) return true;
		if (TestLineLine(a0, a1, b1, b2)) return true;
		if (TestLineLine(a0, a2, b0, b1)) return true;
		if (TestLineLine(a0, a2, b0, b2)) return true;
		if (TestLineLine(a0, a2, b1, b2)) return true;
		if (TestLineLine(a1, a2, b0, b1)) return true;
		if (TestLineLine(a1, a2, b0, b2)) return true;
		if (TestLineLine(a1, a2, b1, b2)) return true;

		// Without an edge crossing, the triangles still overlap if one lies wholly inside the
		// other; these containment checks cover both directions.
		if (TestPointTriangle(b0, a0, a1, a2) && 
		    TestPointTriangle(b1, a0, a1, a2) && 
		    TestPointTriangle(b2, a0, a1, a2)) return true;
		
		if (TestPointTriangle(a0, b0, b1, b2) && 
		    TestPointTriangle(a1, b0, b1, b2) && 
		    TestPointTriangle(a2, b0, b1, b2)) return true;

		return false;
	}

	public static bool TestPointCircle(Vector2 p, Vector2 c, float r1)
	{
		// Inclusive, unlike TestCircleCircle: p(3,4) with c at the origin and r 5 gives 25 <= 25,
		// which is true.
		return (p - c).sqrMagnitude <= r1 * r1;
	}

	public static bool TestPointQuadrilateral(Vector2 p, Quadrilateral q)
	{
		// Splits the quadrilateral along its A–C diagonal into triangles A,B,C and C,D,A, and maps
		// their vertices from XZ to XY. The point is inside if it lies in either triangle.
		var tA = q.TriangleA;
		var tB = q.TriangleB;

		return (Overlap.TestPointTriangle(p, tA[0].XZToXY(), tA[1].XZToXY(), tA[2].XZToXY()) || //N + 1 + B
				Overlap.TestPointTriangle(p, tB[0].XZToXY(), tB[1].XZToXY(), tB[2].XZToXY()));   //  2 4 A
	}

	/// <summary>
	/// Tests if the line AB (pA, pB) intersects the circle (c, r).
	/// 
	/// Algorithm taken from:
	/// http://stackoverflow.com/questions/1073336/circle-line-segment-collision-detection-algorithm
	/// </summary>
	public static bool TestLineCircle(Vector2 pA, Vector2 pB, Vector2 c, float r)
	{
		// A segment with an endpoint inside the circle is a hit at once, which also covers a
		// segment lying wholly inside.
		if (TestPointCircle(pA, c, r)) return true;
		if (TestPointCircle(pB, c, r)) return true;

		float acx = c.x - pA.x;
		float acy = c.y - pA.y;

		float abhatx = pB.x - pA.x;
		float abhaty = pB.y - pA.y;

		// s is the dot product of A-to-center with A-to-B. When s <= 0, the center lies behind A,
		// whose nearest point was already tested above, so the method returns false. A zero-length
		// segment gives s = 0 and never reaches the division.
		float s = acx * abhatx + acy * abhaty;
		
		if(s > 0)
		{
			const float PREC_MUL = 0.9834f;
			const float PREC_ADD = 0.4307f;

			float aSx = Mathf.Abs(abhatx);
			float aSy = Mathf.Abs(abhaty);

			// ms approximates |AB| from the larger and smaller absolute components. So s/ms
			// approximates the distance along AB to the center's projection, and s < ms means that
			// projection lies before B.
			float ms = PREC_MUL * Mathf.Max(aSx, aSy) + PREC_ADD * Mathf.Min(aSx, aSy);
			s = s / ms;

			if(s < ms)
			{
				var ap = c - pA;
				// Finds the perpendicular distance by Pythagoras from |AP| squared and the
				// projection length. For A(0,0), B(4,0), center (2,1) and r 1.5: s = 8, ms ≈ 3.93,
				// s/ms ≈ 2.03, distance ≈ sqrt(5 − 4.14) ≈ 0.93, so it is a hit. If the estimate
				// makes the difference negative, Mathf.Sqrt gives NaN and the comparison is false.
				if(Mathf.Sqrt(ap.sqrMagnitude - s*s) <= r)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Tests if the circle c overlaps with the triangle t.
	/// </summary>
	public static bool TestCircleTriangle(Circle c, Triangle t)
	{
		return Overlap.TestCircleTriangle(c.Center, c.Radius, t.A, t.B, t.C);
	}

	public static bool TestCircleTriangle(Vector2 center, float r, Vector2 a, Vector2 b, Vector2 c)
	{
		// The edge tests catch crossings and triangles whose vertices lie in the circle. The
		// center test catches a circle lying wholly inside the triangle.
		if (Overlap.TestLineCircle(a, b, center, r)) return true;
		if (Overlap.TestLineCircle(b, c, center, r)) return true;
		if (Overlap.TestLineCircle(c, a, center, r)) return true;
		if (Overlap.TestPointTriangle(center, a, b, c)) return true;

		return false;
	}

	public static bool TestCircleQuadrilateral(Circle c, Quadrilateral q)
	{
		// A circle overlaps a quadrilateral when it overlaps either triangle of its A–C split.
		var tA = q.TriangleA;
		var tB = q.TriangleB;

		return (Overlap.TestCircleTriangle(c.Center, c.Radius, tA[0], tA[1], tA[2]) || //N + 1 + B
				Overlap.TestCircleTriangle(c.Center, c.Radius, tB[0], tB[1], tB[2]));   //  2 4 A
	}

	public static bool TestCircleQuadrilateral(Vector2 center, float radius, Vector3[] t1, Vector3[] t2)
	{
		// Vertices arrive as XZ-plane Vector3 values and are mapped to XY before testing.
		return (Overlap.TestCircleTriangle(center, radius, t1[0].XZToXY(), t1[1].XZToXY(), t1[2].XZToXY()) || //N + 1 + B
				Overlap.TestCircleTriangle(center, radius, t2[0].XZToXY(), t2[1].XZToXY(), t2[2].XZToXY()));   //  2 4 A
	}

	public static bool TestTriangleQuadrilateral(Triangle t, Quadrilateral q)
	{
		// True when the triangle overlaps either half of the quadrilateral.
		var tA = q.TriangleA;
		var tB = q.TriangleB;

		return (Overlap.TestTriangleTriangle(t.A, t.B, t.C, tA[0], tA[1], tA[2]) || //N + 1 + B
				Overlap.TestTriangleTriangle(t.A, t.B, t.C, tB[0], tB[1], tB[2]));   //  2 4 A
	}

	public static bool TestQuadrilateralQuadrilateral(Quadrilateral q1, Quadrilateral q2)
	{
		// Tries all four pairings of the two triangles of each quadrilateral and stops at the
		// first overlap.
		var t1A = q1.TriangleA;
		var t1B = q1.TriangleB;
		var t2A = q2.TriangleA;
		var t2B = q2.TriangleB;

		return (Overlap.TestTriangleTriangle(t1A[0], t1A[1], t1A[2], t2A[0], t2A[1], t2A[2]) ||
				Overlap.TestTriangleTriangle(t1A[0], t1A[1], t1A[2], t2B[0], t2B[1], t2B[2]) ||
				Overlap.TestTriangleTriangle(t1B[0], t1B[1], t1B[2], t2A[0], t2A[1], t2A[2]) || //    1 2
				Overlap.TestTriangleTriangle(t1B[0], t1B[1], t1B[2], t2B[0], t2B[1], t2B[2]));  // N X A
																								//    4 3
	}

	public static IList<Vector2> RayCircleIntersections(Vector2 rayOrigin, Vector2 rayDirection, Vector2 circleCenter, float circleRadius)
	{
		var intersections = new List<Vector2>();
		// The direction is normalised first, because the formulas below treat d as unit length,
		// which makes a a distance along the ray.
		Vector2 d = Vector3ExtensionMethods.NormApprox_XZ(new Vector2(rayDirection.x, rayDirection.y));
		var e = circleCenter - rayOrigin;

		// a is how far along the ray the center projects. D = r² − |e|² + a² is r² minus the
		// squared distance from the center to the line, so D < 0 means the line misses the circle.
		var a = Vector2.Dot(d, e);
 		var D = Mathf.Pow(circleRadius, 2) - Vector2.Dot(e, e) + Mathf.Pow(a, 2);

		if (D < 0)
			return intersections;

		D = Mathf.Sqrt(D);
		int hits = 0;

		// With D now the square root, there are three cases. If a >= D, both crossings lie at or
		// ahead of the origin, giving hits at a − D and a + D. If a < D and a + D >= 0, the origin
		// is inside the circle, and negating D makes the single added point the exit at a + D.
		// Otherwise the circle is behind the ray and nothing is added. For origin (0,0), direction
		// (1,0), center (5,0) and r 2, the hits are (3,0) and (7,0); from origin (4,0), the only
		// hit is (7,0).
		if (a < D)
		{
			if (a + D >= 0)
			{
				D = -D;
				hits = 1;
			}
		}
		else
		{
			hits = 2;
		}

		if (hits > 0)
		{
			intersections.Add((d * (a - D)) + rayOrigin);
		}

		if (hits > 1)
		{
			intersections.Add((d * (a + D)) + rayOrigin);
		}

		return intersections;
	}
}
