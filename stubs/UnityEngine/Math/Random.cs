// Stand-in for Unity's UnityEngine.Random (Unity is not on these machines): one shared System.Random behind Unity's
// static API.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The stub draws from System.Random rather than Unity's Xorshift generator, so a given
        /// seed yields a different sequence here than in Unity.
        /// </summary>
        static System.Random s_Random = new System.Random();

        // The same seed gives the same values in the same order.
        public static void InitState(int seed) { s_Random = new System.Random(seed); }

        // In [0, 1], both ends included.
        public static float value { get { return s_Random.Next(0x1000001) / (float)0x1000000; } }

        // Both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // max is excluded: Range(0, 3) gives 0, 1 or 2. Equal bounds give min.
        public static int Range(int min, int max)
        {
            if (min < max) return s_Random.Next(min, max);
            if (min > max) return min - s_Random.Next(min - max);
            return min;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 p;
                do p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (p.sqrMagnitude > 1f);
                return p;
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                Vector2 p;
                do p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                while (p.sqrMagnitude > 1f);
                return p;
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 p;
                do p = insideUnitSphere;
                while (p.sqrMagnitude < 1e-4f);
                return p.normalized;
            }
        }

        // Uniform over all rotations: a random point on the unit 4-sphere.
        public static Quaternion rotation
        {
            get
            {
                float a, b, c, d, s1, s2;
                do { a = Range(-1f, 1f); b = Range(-1f, 1f); s1 = a * a + b * b; } while (s1 >= 1f || s1 == 0f);
                do { c = Range(-1f, 1f); d = Range(-1f, 1f); s2 = c * c + d * d; } while (s2 >= 1f || s2 == 0f);
                float k = Mathf.Sqrt((1f - s1) / s2);
                return new Quaternion(a, b, c * k, d * k);
            }
        }

        public static Quaternion rotationUniform { get { return rotation; } }

        public static Color ColorHSV() { return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hueMin, float hueMax) { return ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f); }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax)
        {
            return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
        {
            return ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            Color c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
