/*
 * Provides bounding rectangles and yes-or-no overlap tests for points, lines, circles, triangles,
 * quadrilaterals and IShape values, and returns the points where a ray meets a circle. Every
 * method here only forwards to Overlap_Template, directly or through another overload of the same
 * name. Overloads that take a Vector3 run each Vector3 argument through XZToXY and call again, so
 * each call ends in the overload whose vector parameters are all Vector2. Floats, arrays and shape
 * objects pass through unchanged. The class keeps no state, so calls may come in any order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides methods for determining if two shapes overlap
/// </summary>
public static class Overlap {
    /// <summary>
    /// Builds one Rect for a whole list of shapes. The list goes to Overlap_Template as it is, so
    /// how an empty list or null entries are treated is decided there, not in this wrapper.
    /// </summary>
    public static Rect ShapesToAABB(IList<IShape> shapes) {
        return Overlap_Template.ShapesToAABB(shapes);
    }

    /// <summary>
    /// The base point overload; the Vector3 overload below reaches Overlap_Template through this
    /// one.
    /// </summary>
    public static Rect PointToAABB(Vector2 point) {
        return Overlap_Template.PointToAABB(point);
    }

    /// <summary>
    /// This overload is needed even though Unity converts Vector3 to Vector2 implicitly. That
    /// implicit conversion keeps x and y. Because this signature matches a Vector3 exactly, C#
    /// prefers it, so a Vector3 point goes through XZToXY instead of being quietly narrowed.
    /// </summary>
    public static Rect PointToAABB(Vector3 point) {
        return PointToAABB(point.XZToXY());
    }

    /// <summary>
    /// Single-shape form of ShapesToAABB. The IShape is passed unchanged, so which concrete shape
    /// it is gets resolved in Overlap_Template.
    /// </summary>
    public static Rect ShapeToAABB(IShape shape) {
        return Overlap_Template.ShapeToAABB(shape);
    }

    /// <summary>
    /// Takes a ready-made Circle. The two overloads below take a loose center and radius instead,
    /// for callers that have no Circle value.
    /// </summary>
    public static Rect CircleToAABB(Circle circle) {
        return Overlap_Template.CircleToAABB(circle);
    }

    /// <summary>
    /// Center and radius are forwarded as given. This wrapper does not check the radius, so zero or
    /// negative values reach Overlap_Template unchanged.
    /// </summary>
    public static Rect CircleToAABB(Vector2 center, float radius) {
        return Overlap_Template.CircleToAABB(center, radius);
    }

    /// <summary>
    /// Only the center is a vector and needs XZToXY. The radius is a plain float and goes through
    /// untouched.
    /// </summary>
    public static Rect CircleToAABB(Vector3 center, float radius) {
        return CircleToAABB(center.XZToXY(), radius);
    }

    /// <summary>
    /// The Triangle value is handed over whole. No vertex order is checked or changed here.
    /// </summary>
    public static Rect TriangleToAABB(Triangle triangle) {
        return Overlap_Template.TriangleToAABB(triangle);
    }

    /// <summary>
    /// Same pass-through as TriangleToAABB, for a Quadrilateral.
    /// </summary>
    public static Rect QuadrilateralToAABB(Quadrilateral quadrilateral) {
        return Overlap_Template.QuadrilateralToAABB(quadrilateral);
    }

    /// <summary>
    /// The circle comes as a loose center and radius rather than a Circle. This lets a caller test
    /// a shape against a circle it never builds as an object.
    /// </summary>
    public static bool TestShapeCircle(IShape shape, Vector2 point, float radius) {
        return Overlap_Template.TestShapeCircle(shape, point, radius);
    }

    /// <summary>
    /// Converts only the circle center. The shape and the radius reach the Vector2 overload as they
    /// were given.
    /// </summary>
    public static bool TestShapeCircle(IShape shape, Vector3 point, float radius) {
        return TestShapeCircle(shape, point.XZToXY(), radius);
    }

    /// <summary>
    /// Tests two IShape values against each other. Neither argument is inspected here, so both
    /// shape kinds are handled in Overlap_Template.
    /// </summary>
    public static bool TestShapeShape(IShape shapeA, IShape shapeB) {
        return Overlap_Template.TestShapeShape(shapeA, shapeB);
    }

    /// <summary>
    /// Point containment for any IShape. This is the end point of the Vector3 overload just below.
    /// </summary>
    public static bool TestShapePoint(IShape shape, Vector2 point) {
        return Overlap_Template.TestShapePoint(shape, point);
    }

    /// <summary>
    /// A Vector3 point is converted with XZToXY, so the test uses the value XZToXY returns rather
    /// than the point's own x and y.
    /// </summary>
    public static bool TestShapePoint(IShape shape, Vector3 point) {
        return TestShapePoint(shape, point.XZToXY());
    }

    /// <summary>
    /// Circle-versus-circle test on two Circle values.
    /// </summary>
    public static bool TestCircleCircle(Circle a, Circle b) {
        return Overlap_Template.TestCircleCircle(a, b);
    }

    /// <summary>
    /// Takes raw floats in the order x, y, radius for the first circle, then the same three for the
    /// second. Swapping a coordinate with a radius still compiles, so keep this order when calling.
    /// </summary>
    public static bool TestCircleCircle(float x1, float y1, float r1, float x2, float y2, float r2) {
        return Overlap_Template.TestCircleCircle(x1, y1, r1, x2, y2, r2);
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4) {
        // Every TestLineLine overload ends here. Only this one calls Overlap_Template; v1 and v2
        // are the ends of the first line and v3 and v4 the ends of the second.
        return Overlap_Template.TestLineLine(v1, v2, v3, v4);
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector3 v1, Vector2 v2, Vector2 v3, Vector2 v4) {
        // The 16 TestLineLine overloads cover every mix of Vector2 and Vector3 across the four
        // points. v1 switches type on every overload, v2 every two, v3 every four and v4 every
        // eight. Each overload converts just its Vector3 arguments with XZToXY, in one step, then
        // calls the all-Vector2 overload.
        return TestLineLine(v1.XZToXY(), v2, v3, v4);
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector2 v1, Vector3 v2, Vector2 v3, Vector2 v4) {
        return TestLineLine(v1, v2.XZToXY(), v3, v4);
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector3 v1, Vector3 v2, Vector2 v3, Vector2 v4) {
        // Both ends of the first line come as Vector3 and are converted, while the second line is
        // passed through as given.
        return TestLineLine(v1.XZToXY(), v2.XZToXY(), v3, v4);
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector2 v1, Vector2 v2, Vector3 v3, Vector2 v4) {
        return TestLineLine(v1, v2, v3.XZToXY(), v4);
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector3 v1, Vector2 v2, Vector3 v3, Vector2 v4) {
        return TestLineLine(v1.XZToXY(), v2, v3.XZToXY(), v4);
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector2 v1, Vector3 v2, Vector3 v3, Vector2 v4) {
        return TestLineLine(v1, v2.XZToXY(), v3.XZToXY(), v4);
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector3 v1, Vector3 v2, Vector3 v3, Vector2 v4) {
        // Only v4 is left as a Vector2 here; the other three points go through XZToXY first.
        return TestLineLine(v1.XZToXY(), v2.XZToXY(), v3.XZToXY(), v4);
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector2 v1, Vector2 v2, Vector2 v3, Vector3 v4) {
        return TestLineLine(v1, v2, v3, v4.XZToXY());
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector3 v1, Vector2 v2, Vector2 v3, Vector3 v4) {
        return TestLineLine(v1.XZToXY(), v2, v3, v4.XZToXY());
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector2 v1, Vector3 v2, Vector2 v3, Vector3 v4) {
        return TestLineLine(v1, v2.XZToXY(), v3, v4.XZToXY());
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector3 v1, Vector3 v2, Vector2 v3, Vector3 v4) {
        return TestLineLine(v1.XZToXY(), v2.XZToXY(), v3, v4.XZToXY());
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector2 v1, Vector2 v2, Vector3 v3, Vector3 v4) {
        // Mirror case of the overload that converts v1 and v2: here only the second line's ends v3
        // and v4 are converted.
        return TestLineLine(v1, v2, v3.XZToXY(), v4.XZToXY());
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector3 v1, Vector2 v2, Vector3 v3, Vector3 v4) {
        return TestLineLine(v1.XZToXY(), v2, v3.XZToXY(), v4.XZToXY());
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector2 v1, Vector3 v2, Vector3 v3, Vector3 v4) {
        return TestLineLine(v1, v2.XZToXY(), v3.XZToXY(), v4.XZToXY());
    }

    /// <summary>
    /// Returns whether two 2d lines overlap or not
    /// </summary>
    public static bool TestLineLine(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4) {
        // All four points are Vector3, so this is the overload callers working fully in 3D will
        // reach. All four are converted before the single call.
        return TestLineLine(v1.XZToXY(), v2.XZToXY(), v3.XZToXY(), v4.XZToXY());
    }

    /// <summary>
    /// Works on separate float components and has no Vector3 overloads. Callers must therefore
    /// choose which two components of each vector to pass in; no XZToXY step happens for them.
    /// </summary>
    public static float Vector2Cross(float lhsx, float lhsy, float rhsx, float rhsy) {
        return Overlap_Template.Vector2Cross(lhsx, lhsy, rhsx, rhsy);
    }

    public static bool IsTriangleClockwise(Vector2 a, Vector2 b, Vector2 c) {
        // Every IsTriangleClockwise overload ends here; this is the only one that calls
        // Overlap_Template. The order of a, b and c is kept in every overload, which matters
        // because swapping two vertices reverses the winding.
        return Overlap_Template.IsTriangleClockwise(a, b, c);
    }

    public static bool IsTriangleClockwise(Vector3 a, Vector2 b, Vector2 c) {
        // The vertices a, b and c are converted independently. For that reason, all eight
        // Vector2/Vector3 mixes are provided, and only the Vector3 vertices go through XZToXY.
        return IsTriangleClockwise(a.XZToXY(), b, c);
    }

    public static bool IsTriangleClockwise(Vector2 a, Vector3 b, Vector2 c) {
        return IsTriangleClockwise(a, b.XZToXY(), c);
    }

    public static bool IsTriangleClockwise(Vector3 a, Vector3 b, Vector2 c) {
        return IsTriangleClockwise(a.XZToXY(), b.XZToXY(), c);
    }

    public static bool IsTriangleClockwise(Vector2 a, Vector2 b, Vector3 c) {
        return IsTriangleClockwise(a, b, c.XZToXY());
    }

    public static bool IsTriangleClockwise(Vector3 a, Vector2 b, Vector3 c) {
        return IsTriangleClockwise(a.XZToXY(), b, c.XZToXY());
    }

    public static bool IsTriangleClockwise(Vector2 a, Vector3 b, Vector3 c) {
        return IsTriangleClockwise(a, b.XZToXY(), c.XZToXY());
    }

    public static bool IsTriangleClockwise(Vector3 a, Vector3 b, Vector3 c) {
        // All three vertices are Vector3 and are converted before the test.
        return IsTriangleClockwise(a.XZToXY(), b.XZToXY(), c.XZToXY());
    }


    /// <summary>
    /// The triangle comes as an array. It is passed along without any length check here, so what
    /// happens when the array does not hold exactly three vertices depends on Overlap_Template.
    /// </summary>
    public static bool TestPointTriangle(Vector2 p, Vector2[] t) {
        return Overlap_Template.TestPointTriangle(p, t);
    }

    /// <summary>
    /// Only the point can be a Vector3 in the array form. The Vector2[] is forwarded untouched
    /// because an array of one vector type is not converted to the other.
    /// </summary>
    public static bool TestPointTriangle(Vector3 p, Vector2[] t) {
        return TestPointTriangle(p.XZToXY(), t);
    }

    /// <summary>
    /// The base three-vertex form, which every mixed overload below funnels into. p is the point
    /// being tested and a, b, c are the corners.
    /// </summary>
    public static bool TestPointTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c) {
        return Overlap_Template.TestPointTriangle(p, a, b, c);
    }

    /// <summary>
    /// The mixed overloads follow the same counting pattern as TestLineLine: p switches type
    /// fastest and c slowest. Each overload converts only its Vector3 arguments, and p always stays
    /// the first argument.
    /// </summary>
    public static bool TestPointTriangle(Vector3 p, Vector2 a, Vector2 b, Vector2 c) {
        return TestPointTriangle(p.XZToXY(), a, b, c);
    }

    public static bool TestPointTriangle(Vector2 p, Vector3 a, Vector2 b, Vector2 c) {
        return TestPointTriangle(p, a.XZToXY(), b, c);
    }

    public static bool TestPointTriangle(Vector3 p, Vector3 a, Vector2 b, Vector2 c) {
        return TestPointTriangle(p.XZToXY(), a.XZToXY(), b, c);
    }

    public static bool TestPointTriangle(Vector2 p, Vector2 a, Vector3 b, Vector2 c) {
        return TestPointTriangle(p, a, b.XZToXY(), c);
    }

    public static bool TestPointTriangle(Vector3 p, Vector2 a, Vector3 b, Vector2 c) {
        return TestPointTriangle(p.XZToXY(), a, b.XZToXY(), c);
    }

    public static bool TestPointTriangle(Vector2 p, Vector3 a, Vector3 b, Vector2 c) {
        return TestPointTriangle(p, a.XZToXY(), b.XZToXY(), c);
    }

    public static bool TestPointTriangle(Vector3 p, Vector3 a, Vector3 b, Vector2 c) {
        return TestPointTriangle(p.XZToXY(), a.XZToXY(), b.XZToXY(), c);
    }

    public static bool TestPointTriangle(Vector2 p, Vector2 a, Vector2 b, Vector3 c) {
        return TestPointTriangle(p, a, b, c.XZToXY());
    }

    public static bool TestPointTriangle(Vector3 p, Vector2 a, Vector2 b, Vector3 c) {
        return TestPointTriangle(p.XZToXY(), a, b, c.XZToXY());
    }

    public static bool TestPointTriangle(Vector2 p, Vector3 a, Vector2 b, Vector3 c) {
        return TestPointTriangle(p, a.XZToXY(), b, c.XZToXY());
    }

    public static bool TestPointTriangle(Vector3 p, Vector3 a, Vector2 b, Vector3 c) {
        return TestPointTriangle(p.XZToXY(), a.XZToXY(), b, c.XZToXY());
    }

    public static bool TestPointTriangle(Vector2 p, Vector2 a, Vector3 b, Vector3 c) {
        return TestPointTriangle(p, a, b.XZToXY(), c.XZToXY());
    }

    public static bool TestPointTriangle(Vector3 p, Vector2 a, Vector3 b, Vector3 c) {
        return TestPointTriangle(p.XZToXY(), a, b.XZToXY(), c.XZToXY());
    }

    public static bool TestPointTriangle(Vector2 p, Vector3 a, Vector3 b, Vector3 c) {
        return TestPointTriangle(p, a.XZToXY(), b.XZToXY(), c.XZToXY());
    }

    /// <summary>
    /// Point and all three corners are Vector3; all four are converted in this one call.
    /// </summary>
    public static bool TestPointTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c) {
        return TestPointTriangle(p.XZToXY(), a.XZToXY(), b.XZToXY(), c.XZToXY());
    }

    /// <summary>
    /// Triangle-on-Triangle test using the shape types. The vertex-based overloads below reach
    /// Overlap_Template by a separate entry point.
    /// </summary>
    public static bool TestTriangleTriangle(Triangle a, Triangle b) {
        return Overlap_Template.TestTriangleTriangle(a, b);
    }

    /// <summary>
    /// The base six-vertex form. a0 to a2 are the first triangle and b0 to b2 the second, and the
    /// two sets are not interchanged anywhere in the chain.
    /// </summary>
    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector2 a2, Vector2 b0, Vector2 b1, Vector2 b2) {
        return Overlap_Template.TestTriangleTriangle(a0, a1, a2, b0, b1, b2);
    }

    /// <summary>
    /// The 64 overloads from here on cover the mixes of Vector2 and Vector3 over the six vertices,
    /// with a0 switching type fastest and b2 slowest. Each converts its Vector3 vertices with
    /// XZToXY and calls the all-Vector2 overload once, with no deeper recursion.
    /// </summary>
    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector2 a2, Vector2 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2, b0, b1, b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector2 a2, Vector2 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2, b0, b1, b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector2 a2, Vector2 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2, b0, b1, b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector3 a2, Vector2 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1, a2.XZToXY(), b0, b1, b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector3 a2, Vector2 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2.XZToXY(), b0, b1, b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector3 a2, Vector2 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2.XZToXY(), b0, b1, b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector3 a2, Vector2 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2.XZToXY(), b0, b1, b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector2 a2, Vector3 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1, a2, b0.XZToXY(), b1, b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector2 a2, Vector3 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2, b0.XZToXY(), b1, b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector2 a2, Vector3 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2, b0.XZToXY(), b1, b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector2 a2, Vector3 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2, b0.XZToXY(), b1, b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector3 a2, Vector3 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1, a2.XZToXY(), b0.XZToXY(), b1, b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector3 a2, Vector3 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2.XZToXY(), b0.XZToXY(), b1, b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector3 a2, Vector3 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2.XZToXY(), b0.XZToXY(), b1, b2);
    }

    /// <summary>
    /// The whole first triangle and b0 are converted here, while b1 and b2 pass through as Vector2.
    /// </summary>
    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector3 a2, Vector3 b0, Vector2 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2.XZToXY(), b0.XZToXY(), b1, b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector2 a2, Vector2 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1, a2, b0, b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector2 a2, Vector2 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2, b0, b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector2 a2, Vector2 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2, b0, b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector2 a2, Vector2 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2, b0, b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector3 a2, Vector2 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1, a2.XZToXY(), b0, b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector3 a2, Vector2 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2.XZToXY(), b0, b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector3 a2, Vector2 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2.XZToXY(), b0, b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector3 a2, Vector2 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2.XZToXY(), b0, b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector2 a2, Vector3 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1, a2, b0.XZToXY(), b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector2 a2, Vector3 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2, b0.XZToXY(), b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector2 a2, Vector3 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2, b0.XZToXY(), b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector2 a2, Vector3 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2, b0.XZToXY(), b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector3 a2, Vector3 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1, a2.XZToXY(), b0.XZToXY(), b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector3 a2, Vector3 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2.XZToXY(), b0.XZToXY(), b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector3 a2, Vector3 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2.XZToXY(), b0.XZToXY(), b1.XZToXY(), b2);
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector3 a2, Vector3 b0, Vector3 b1, Vector2 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2.XZToXY(), b0.XZToXY(), b1.XZToXY(), b2);
    }

    /// <summary>
    /// From this overload onward b2 is a Vector3, and the first 32 mixes repeat with that extra
    /// conversion.
    /// </summary>
    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector2 a2, Vector2 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1, a2, b0, b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector2 a2, Vector2 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2, b0, b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector2 a2, Vector2 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2, b0, b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector2 a2, Vector2 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2, b0, b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector3 a2, Vector2 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1, a2.XZToXY(), b0, b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector3 a2, Vector2 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2.XZToXY(), b0, b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector3 a2, Vector2 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2.XZToXY(), b0, b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector3 a2, Vector2 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2.XZToXY(), b0, b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector2 a2, Vector3 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1, a2, b0.XZToXY(), b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector2 a2, Vector3 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2, b0.XZToXY(), b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector2 a2, Vector3 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2, b0.XZToXY(), b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector2 a2, Vector3 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2, b0.XZToXY(), b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector3 a2, Vector3 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1, a2.XZToXY(), b0.XZToXY(), b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector3 a2, Vector3 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2.XZToXY(), b0.XZToXY(), b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector3 a2, Vector3 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2.XZToXY(), b0.XZToXY(), b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector3 a2, Vector3 b0, Vector2 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2.XZToXY(), b0.XZToXY(), b1, b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector2 a2, Vector2 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1, a2, b0, b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector2 a2, Vector2 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2, b0, b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector2 a2, Vector2 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2, b0, b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector2 a2, Vector2 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2, b0, b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector3 a2, Vector2 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1, a2.XZToXY(), b0, b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector3 a2, Vector2 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2.XZToXY(), b0, b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector3 a2, Vector2 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2.XZToXY(), b0, b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector3 a2, Vector2 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2.XZToXY(), b0, b1.XZToXY(), b2.XZToXY());
    }

    /// <summary>
    /// Only the second triangle is given in Vector3 here, so just b0, b1 and b2 are converted.
    /// </summary>
    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector2 a2, Vector3 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1, a2, b0.XZToXY(), b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector2 a2, Vector3 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2, b0.XZToXY(), b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector2 a2, Vector3 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2, b0.XZToXY(), b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector2 a2, Vector3 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2, b0.XZToXY(), b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector2 a1, Vector3 a2, Vector3 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1, a2.XZToXY(), b0.XZToXY(), b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector3 a0, Vector2 a1, Vector3 a2, Vector3 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1, a2.XZToXY(), b0.XZToXY(), b1.XZToXY(), b2.XZToXY());
    }

    public static bool TestTriangleTriangle(Vector2 a0, Vector3 a1, Vector3 a2, Vector3 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0, a1.XZToXY(), a2.XZToXY(), b0.XZToXY(), b1.XZToXY(), b2.XZToXY());
    }

    /// <summary>
    /// Both triangles are fully Vector3, and all six vertices are converted.
    /// </summary>
    public static bool TestTriangleTriangle(Vector3 a0, Vector3 a1, Vector3 a2, Vector3 b0, Vector3 b1, Vector3 b2) {
        return TestTriangleTriangle(a0.XZToXY(), a1.XZToXY(), a2.XZToXY(), b0.XZToXY(), b1.XZToXY(), b2.XZToXY());
    }


    /// <summary>
    /// r1 is the circle radius and is forwarded unchanged. Whether a point exactly on the edge
    /// counts as inside is decided by Overlap_Template.
    /// </summary>
    public static bool TestPointCircle(Vector2 p, Vector2 c, float r1) {
        return Overlap_Template.TestPointCircle(p, c, r1);
    }

    /// <summary>
    /// Only the point p is converted; the circle center and radius pass through as given.
    /// </summary>
    public static bool TestPointCircle(Vector3 p, Vector2 c, float r1) {
        return TestPointCircle(p.XZToXY(), c, r1);
    }

    public static bool TestPointCircle(Vector2 p, Vector3 c, float r1) {
        return TestPointCircle(p, c.XZToXY(), r1);
    }

    /// <summary>
    /// Point and center are both converted, so the distance is measured between the two values
    /// XZToXY returns.
    /// </summary>
    public static bool TestPointCircle(Vector3 p, Vector3 c, float r1) {
        return TestPointCircle(p.XZToXY(), c.XZToXY(), r1);
    }

    /// <summary>
    /// Tests whether point p lies inside quadrilateral q. The quadrilateral is forwarded as a whole
    /// object, and no vertex order is checked here.
    /// </summary>
    public static bool TestPointQuadrilateral(Vector2 p, Quadrilateral q) {
        return Overlap_Template.TestPointQuadrilateral(p, q);
    }

    /// <summary>
    /// Only the point needs converting, because the quadrilateral is not a vector argument.
    /// </summary>
    public static bool TestPointQuadrilateral(Vector3 p, Quadrilateral q) {
        return TestPointQuadrilateral(p.XZToXY(), q);
    }

    /// <summary>
    /// pA and pB are the two ends of the line and c and r the circle. This is the overload the
    /// seven mixed ones below end in.
    /// </summary>
    public static bool TestLineCircle (Vector2 pA, Vector2 pB, Vector2 c, float r) {
        return Overlap_Template.TestLineCircle(pA, pB, c, r);
    }

    /// <summary>
    /// The eight TestLineCircle overloads vary pA fastest, then pB, then c. The radius r is never
    /// converted.
    /// </summary>
    public static bool TestLineCircle(Vector3 pA, Vector2 pB, Vector2 c, float r) {
        return TestLineCircle(pA.XZToXY(), pB, c, r);
    }

    public static bool TestLineCircle(Vector2 pA, Vector3 pB, Vector2 c, float r) {
        return TestLineCircle(pA, pB.XZToXY(), c, r);
    }

    /// <summary>
    /// Both line ends are converted while the circle center stays a Vector2.
    /// </summary>
    public static bool TestLineCircle(Vector3 pA, Vector3 pB, Vector2 c, float r) {
        return TestLineCircle(pA.XZToXY(), pB.XZToXY(), c, r);
    }

    public static bool TestLineCircle(Vector2 pA, Vector2 pB, Vector3 c, float r) {
        return TestLineCircle(pA, pB, c.XZToXY(), r);
    }

    public static bool TestLineCircle(Vector3 pA, Vector2 pB, Vector3 c, float r) {
        return TestLineCircle(pA.XZToXY(), pB, c.XZToXY(), r);
    }

    public static bool TestLineCircle(Vector2 pA, Vector3 pB, Vector3 c, float r) {
        return TestLineCircle(pA, pB.XZToXY(), c.XZToXY(), r);
    }

    public static bool TestLineCircle(Vector3 pA, Vector3 pB, Vector3 c, float r) {
        // Every vector argument is a Vector3 and is converted, and r passes through.
        return TestLineCircle(pA.XZToXY(), pB.XZToXY(), c.XZToXY(), r);
    }

    /// <summary>
    /// Shape-typed form; the loose-vector overloads below reach Overlap_Template separately.
    /// </summary>
    public static bool TestCircleTriangle(Circle c, Triangle t) {
        return Overlap_Template.TestCircleTriangle(c, t);
    }

    /// <summary>
    /// Takes center and radius of circle, and the three vertices of the triangle, returns whether the circle intersects the triangle
    /// </summary>
    public static bool TestCircleTriangle(Vector2 center, float r, Vector2 a, Vector2 b, Vector2 c) {
        // The only loose-vector circle-triangle overload that calls Overlap_Template; the fifteen
        // mixed overloads below all end here.
        return Overlap_Template.TestCircleTriangle(center, r, a, b, c);
    }

    /// <summary>
    /// The mixed overloads vary the center fastest, then a, b and c. The radius r keeps its second
    /// position in all of them and is never converted.
    /// </summary>
    public static bool TestCircleTriangle(Vector3 center, float r, Vector2 a, Vector2 b, Vector2 c) {
        return TestCircleTriangle(center.XZToXY(), r, a, b, c);
    }

    public static bool TestCircleTriangle(Vector2 center, float r, Vector3 a, Vector2 b, Vector2 c) {
        return TestCircleTriangle(center, r, a.XZToXY(), b, c);
    }

    public static bool TestCircleTriangle(Vector3 center, float r, Vector3 a, Vector2 b, Vector2 c) {
        return TestCircleTriangle(center.XZToXY(), r, a.XZToXY(), b, c);
    }

    public static bool TestCircleTriangle(Vector2 center, float r, Vector2 a, Vector3 b, Vector2 c) {
        return TestCircleTriangle(center, r, a, b.XZToXY(), c);
    }

    public static bool TestCircleTriangle(Vector3 center, float r, Vector2 a, Vector3 b, Vector2 c) {
        return TestCircleTriangle(center.XZToXY(), r, a, b.XZToXY(), c);
    }

    public static bool TestCircleTriangle(Vector2 center, float r, Vector3 a, Vector3 b, Vector2 c) {
        return TestCircleTriangle(center, r, a.XZToXY(), b.XZToXY(), c);
    }

    /// <summary>
    /// Center, a and b are converted here; c is already a Vector2.
    /// </summary>
    public static bool TestCircleTriangle(Vector3 center, float r, Vector3 a, Vector3 b, Vector2 c) {
        return TestCircleTriangle(center.XZToXY(), r, a.XZToXY(), b.XZToXY(), c);
    }

    public static bool TestCircleTriangle(Vector2 center, float r, Vector2 a, Vector2 b, Vector3 c) {
        return TestCircleTriangle(center, r, a, b, c.XZToXY());
    }

    public static bool TestCircleTriangle(Vector3 center, float r, Vector2 a, Vector2 b, Vector3 c) {
        return TestCircleTriangle(center.XZToXY(), r, a, b, c.XZToXY());
    }

    public static bool TestCircleTriangle(Vector2 center, float r, Vector3 a, Vector2 b, Vector3 c) {
        return TestCircleTriangle(center, r, a.XZToXY(), b, c.XZToXY());
    }

    public static bool TestCircleTriangle(Vector3 center, float r, Vector3 a, Vector2 b, Vector3 c) {
        return TestCircleTriangle(center.XZToXY(), r, a.XZToXY(), b, c.XZToXY());
    }

    public static bool TestCircleTriangle(Vector2 center, float r, Vector2 a, Vector3 b, Vector3 c) {
        return TestCircleTriangle(center, r, a, b.XZToXY(), c.XZToXY());
    }

    public static bool TestCircleTriangle(Vector3 center, float r, Vector2 a, Vector3 b, Vector3 c) {
        return TestCircleTriangle(center.XZToXY(), r, a, b.XZToXY(), c.XZToXY());
    }

    public static bool TestCircleTriangle(Vector2 center, float r, Vector3 a, Vector3 b, Vector3 c) {
        return TestCircleTriangle(center, r, a.XZToXY(), b.XZToXY(), c.XZToXY());
    }

    /// <summary>
    /// Center and all three corners are Vector3, so all four go through XZToXY.
    /// </summary>
    public static bool TestCircleTriangle(Vector3 center, float r, Vector3 a, Vector3 b, Vector3 c) {
        return TestCircleTriangle(center.XZToXY(), r, a.XZToXY(), b.XZToXY(), c.XZToXY());
    }

    /// <summary>
    /// Circle against a Quadrilateral value. The two-triangle form below takes raw vertex arrays
    /// instead.
    /// </summary>
    public static bool TestCircleQuadrilateral(Circle c, Quadrilateral q) {
        return Overlap_Template.TestCircleQuadrilateral(c, q);
    }

    /// <summary>
    /// Takes center and radius of circle, and the two triangles that comprise a quadrilateral, returns
    /// whether the circle intersects the quandrilateral
    /// </summary>
    public static bool TestCircleQuadrilateral(Vector2 center, float radius, Vector3[] t1, Vector3[] t2) {
        return Overlap_Template.TestCircleQuadrilateral(center, radius, t1, t2);
    }

    /// <summary>
    /// Converts the center alone. t1 and t2 stay Vector3[] on both overloads, so no per-vertex
    /// conversion happens anywhere in this pair.
    /// </summary>
    public static bool TestCircleQuadrilateral(Vector3 center, float radius, Vector3[] t1, Vector3[] t2) {
        return TestCircleQuadrilateral(center.XZToXY(), radius, t1, t2);
    }

    /// <summary>
    /// Triangle against Quadrilateral, forwarded with both shapes unchanged. There are no
    /// vertex-based or Vector3 overloads for this test.
    /// </summary>
    public static bool TestTriangleQuadrilateral(Triangle t, Quadrilateral q) {
        return Overlap_Template.TestTriangleQuadrilateral(t, q);
    }

    /// <summary>
    /// Quadrilateral against Quadrilateral, also forwarded with both shapes unchanged.
    /// </summary>
    public static bool TestQuadrilateralQuadrilateral(Quadrilateral q1, Quadrilateral q2) {
        return Overlap_Template.TestQuadrilateralQuadrilateral(q1, q2);
    }

    /// <summary>
    /// Accepts ray origin (r), ray direction (rd), circle center (c), and radius (cr), solving for X in the polynomial (r + rd * X - c)^2 - cr^2 = 0
    /// Finds any intersections between the ray and circle, assuming one exists
    /// http://stackoverflow.com/questions/1073336/circle-line-segment-collision-detection-algorithm
    /// http://en.wikipedia.org/wiki/Vector_projection
    /// http://en.wikipedia.org/wiki/Dot_product
    /// </summary>
    public static IList<Vector2> RayCircleIntersections(Vector2 rayOrigin, Vector2 rayDirection, Vector2 circleCenter, float circleRadius) {
        return Overlap_Template.RayCircleIntersections(rayOrigin, rayDirection, circleCenter, circleRadius);
    }

    /// <summary>
    /// The seven mixed overloads vary the origin fastest, then the direction, then the center. The
    /// radius is a float and is never converted.
    /// </summary>
    public static IList<Vector2> RayCircleIntersections(Vector3 rayOrigin, Vector2 rayDirection, Vector2 circleCenter, float circleRadius) {
        return RayCircleIntersections(rayOrigin.XZToXY(), rayDirection, circleCenter, circleRadius);
    }

    /// <summary>
    /// The direction is converted with XZToXY just like a position. When the direction is a
    /// Vector3, the ray is therefore traced along the value XZToXY returns.
    /// </summary>
    public static IList<Vector2> RayCircleIntersections(Vector2 rayOrigin, Vector3 rayDirection, Vector2 circleCenter, float circleRadius) {
        return RayCircleIntersections(rayOrigin, rayDirection.XZToXY(), circleCenter, circleRadius);
    }

    public static IList<Vector2> RayCircleIntersections(Vector3 rayOrigin, Vector3 rayDirection, Vector2 circleCenter, float circleRadius) {
        return RayCircleIntersections(rayOrigin.XZToXY(), rayDirection.XZToXY(), circleCenter, circleRadius);
    }

    public static IList<Vector2> RayCircleIntersections(Vector2 rayOrigin, Vector2 rayDirection, Vector3 circleCenter, float circleRadius) {
        return RayCircleIntersections(rayOrigin, rayDirection, circleCenter.XZToXY(), circleRadius);
    }

    public static IList<Vector2> RayCircleIntersections(Vector3 rayOrigin, Vector2 rayDirection, Vector3 circleCenter, float circleRadius) {
        return RayCircleIntersections(rayOrigin.XZToXY(), rayDirection, circleCenter.XZToXY(), circleRadius);
    }

    public static IList<Vector2> RayCircleIntersections(Vector2 rayOrigin, Vector3 rayDirection, Vector3 circleCenter, float circleRadius) {
        return RayCircleIntersections(rayOrigin, rayDirection.XZToXY(), circleCenter.XZToXY(), circleRadius);
    }

    /// <summary>
    /// Origin, direction and center are all Vector3, and all three are converted before the single
    /// call.
    /// </summary>
    public static IList<Vector2> RayCircleIntersections(Vector3 rayOrigin, Vector3 rayDirection, Vector3 circleCenter, float circleRadius) {
        return RayCircleIntersections(rayOrigin.XZToXY(), rayDirection.XZToXY(), circleCenter.XZToXY(), circleRadius);
    }
}
