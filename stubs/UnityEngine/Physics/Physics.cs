// Stand-in for Unity's physics (Unity is not on these machines): Physics, colliders, RaycastHit,
// QueryTriggerInteraction, Cloth and Joint2D. Nothing is simulated and there is no physics world: raycasts and overlap
// queries find nothing and a collider's bounds have no size. BoxCollider2D.OverlapPoint is real (its offset and size
// through the transform), as the game's input code reads it.
namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point { get { return Vector3.zero; } }
        public Collider collider { get { return null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
    }

    public sealed class TerrainCollider : Collider { }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // A disabled or inactive collider is not in the physics world, so it holds no point.
        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled) return false;
            var p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Mathf.Abs(p.x - offset.x) <= size.x * 0.5f && Mathf.Abs(p.y - offset.y) <= size.y * 0.5f;
        }
    }

    public class Collision { }
    public class Collision2D { }
    public class Joint2D : Behaviour { }

    public sealed class Cloth : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return new Collider[0];
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return false; }
    }
}
