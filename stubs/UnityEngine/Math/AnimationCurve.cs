// Stand-in for Unity's UnityEngine.AnimationCurve (Unity is not on these machines): keys with tangents, evaluated as
// Unity does between keys (cubic Hermite) and held at the end values outside them.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        float[] m_Times = new float[0];
        float[] m_Values = new float[0];
        float[] m_Tangents = new float[0];

        public AnimationCurve() { }

        AnimationCurve(float timeStart, float valueStart, float timeEnd, float valueEnd, float tangent)
        {
            m_Times = new[] { timeStart, timeEnd };
            m_Values = new[] { valueStart, valueEnd };
            m_Tangents = new[] { tangent, tangent };
        }

        // A straight line: Linear(0, 0, 1, 10) gives 5 at 0.5.
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(timeStart, valueStart, timeEnd, valueEnd, tangent);
        }

        // Flat at both ends.
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(timeStart, valueStart, timeEnd, valueEnd, 0f);
        }

        // A curve without keys gives 0.
        public float Evaluate(float time)
        {
            int count = m_Times.Length;
            if (count == 0) return 0f;
            if (time <= m_Times[0]) return m_Values[0];
            if (time >= m_Times[count - 1]) return m_Values[count - 1];
            int i = 0;
            while (time > m_Times[i + 1]) i++;
            float dt = m_Times[i + 1] - m_Times[i];
            float t = (time - m_Times[i]) / dt;
            float t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * m_Values[i] + (t3 - 2f * t2 + t) * m_Tangents[i] * dt
                + (-2f * t3 + 3f * t2) * m_Values[i + 1] + (t3 - t2) * m_Tangents[i + 1] * dt;
        }
    }
}
