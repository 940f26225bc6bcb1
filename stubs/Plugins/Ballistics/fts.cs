// Stand-in for the small third-party ballistic-arc solver "fts" that Projectile and VFXProjectile call (no package
// serves it): written from its callers. The arc moves at the given lateral (XZ) speed and peaks at the given height
// above the higher of its two ends; gravity comes back as a positive magnitude to subtract from velocity.y.
using UnityEngine;

public static class fts
{
    public static bool solve_ballistic_arc_lateral(Vector3 proj_pos, float lateral_speed, Vector3 target, float max_height, out Vector3 fire_velocity, out float gravity)
    {
        var lateral = new Vector3(target.x - proj_pos.x, 0f, target.z - proj_pos.z);
        var distance = lateral.magnitude;
        fire_velocity = Vector3.zero;
        gravity = 0f;
        if (lateral_speed <= 0f || distance < 1e-6f) return false;
        return Solve(proj_pos, target, lateral / distance * lateral_speed, distance / lateral_speed, max_height, out fire_velocity, out gravity);
    }

    public static bool solve_ballistic_arc_lateral(Vector3 proj_pos, float lateral_speed, Vector3 target, Vector3 target_velocity, float max_height_offset, out Vector3 fire_velocity, out float gravity, out Vector3 impact_point)
    {
        fire_velocity = Vector3.zero;
        gravity = 0f;
        impact_point = target;
        // The time t at which a projectile at lateral_speed meets the moving target: |d + v t| = s t.
        var d = new Vector3(target.x - proj_pos.x, 0f, target.z - proj_pos.z);
        var v = new Vector3(target_velocity.x, 0f, target_velocity.z);
        float a = Vector3.Dot(v, v) - lateral_speed * lateral_speed, b = 2f * Vector3.Dot(d, v), c = Vector3.Dot(d, d);
        float t;
        if (Mathf.Abs(a) < 1e-6f)
            t = Mathf.Abs(b) < 1e-6f ? -1f : -c / b;
        else
        {
            var disc = b * b - 4f * a * c;
            if (disc < 0f) return false;
            var root = Mathf.Sqrt(disc);
            float t1 = (-b - root) / (2f * a), t2 = (-b + root) / (2f * a);
            t = t1 > 0f && (t1 < t2 || t2 <= 0f) ? t1 : t2;
        }
        if (t <= 0f) return false;
        impact_point = target + target_velocity * t;
        var lateral = new Vector3(impact_point.x - proj_pos.x, 0f, impact_point.z - proj_pos.z) / t;
        return Solve(proj_pos, impact_point, lateral, t, max_height_offset, out fire_velocity, out gravity);
    }

    // Vertical part: y0 + vy t - g t^2 / 2 reaches y1 at time T and peaks at y0 + vy^2 / 2g = the higher end + height.
    static bool Solve(Vector3 from, Vector3 to, Vector3 lateralVelocity, float T, float height, out Vector3 fire_velocity, out float gravity)
    {
        var peak = Mathf.Max(from.y, to.y) + Mathf.Max(height, 1e-4f);
        var vy = 2f * ((peak - from.y) + Mathf.Sqrt((peak - from.y) * (peak - to.y))) / T;
        gravity = 2f * (from.y + vy * T - to.y) / (T * T);
        fire_velocity = lateralVelocity + Vector3.up * vy;
        return true;
    }
}
