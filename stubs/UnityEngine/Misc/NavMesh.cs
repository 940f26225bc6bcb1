// Stand-in for Unity's UnityEngine.AI.NavMesh (Unity is not on these machines): there is no baked navigation mesh, only
// Unity's built-in areas (0 Walkable, 1 Not Walkable, 2 Jump) and the area costs that are set (1 by default, Jump 2).
namespace UnityEngine.AI
{
    public sealed class NavMesh
    {
        static readonly string[] Areas = { "Walkable", "Not Walkable", "Jump" };
        static readonly float[] Costs = NewCosts();

        static float[] NewCosts()
        {
            var costs = new float[32];
            for (var i = 0; i < costs.Length; i++) costs[i] = i == 2 ? 2f : 1f;
            return costs;
        }

        public static int GetAreaFromName(string areaName) { return System.Array.IndexOf(Areas, areaName); }
        public static float GetAreaCost(int areaIndex) { return Costs[areaIndex]; }
        public static void SetAreaCost(int areaIndex, float cost) { Costs[areaIndex] = cost; }
    }
}
