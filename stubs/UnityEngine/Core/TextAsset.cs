// Stand-in for Unity's UnityEngine.TextAsset (Unity is not on these machines): a file read from Resources.
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] _bytes = new byte[0];

        public string text { get { return new StreamReader(new MemoryStream(_bytes), true).ReadToEnd(); } }
        public byte[] bytes { get { return _bytes; } }
        public override string ToString() { return text; }
    }
}
