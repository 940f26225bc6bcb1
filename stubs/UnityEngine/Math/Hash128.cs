// Stand-in for Unity's UnityEngine.Hash128 (Unity is not on these machines): a 128-bit hash read from 32 hex digits.
using System.Globalization;

namespace UnityEngine
{
    public struct Hash128
    {
        uint m_u32_0, m_u32_1, m_u32_2, m_u32_3;

        // Reads up to 32 hex digits, 8 per word; a word with a bad digit reads as zero.
        public static Hash128 Parse(string hashString)
        {
            Hash128 h = new Hash128();
            h.m_u32_0 = Word(hashString, 0);
            h.m_u32_1 = Word(hashString, 8);
            h.m_u32_2 = Word(hashString, 16);
            h.m_u32_3 = Word(hashString, 24);
            return h;
        }

        static uint Word(string s, int start)
        {
            uint word;
            if (s == null || s.Length <= start) return 0;
            string digits = s.Substring(start, System.Math.Min(8, s.Length - start));
            return uint.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out word) ? word : 0;
        }
    }
}
