// Stand-in for the A* Pathfinding Project's local avoidance controller (Pathfinding.RVO.RVOController, RVOLayer), with
// this project's UsingAbility flag. There is no avoidance: each frame the object moves at the velocity last asked for
// with Move; Teleport puts it at a position. Radius, speed and layers hold what is set.
using System;
using UnityEngine;

namespace Pathfinding.RVO
{
    [Flags]
    public enum RVOLayer
    {
        DefaultAgent = 1
    }

    public class RVOController : MonoBehaviour
    {
        public float radius = 0.5f;
        public float maxSpeed = 10f;
        public RVOLayer layer = RVOLayer.DefaultAgent;
        public RVOLayer collidesWith = (RVOLayer)(-1);

        public bool UsingAbility { get; set; }

        public Vector3 velocity { get; private set; }

        public void Move(Vector3 vel)
        {
            velocity = vel;
        }

        public void Teleport(Vector3 pos)
        {
            transform.position = pos;
        }

        void Update()
        {
            transform.position += velocity * Time.deltaTime;
        }
    }
}
