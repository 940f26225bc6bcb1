// Stand-in for Unity's UnityEngine.SceneManagement.Scene (Unity is not on these machines): a handle on a scene that the
// stand-in SceneManager loaded or created; its root objects are the root GameObjects placed in it.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int _handle;

        internal Scene(int handle) { _handle = handle; }

        SceneManager.Data Data { get { return SceneManager.Get(_handle); } }

        internal int handle { get { return _handle; } }
        public string name { get { return Data == null ? null : Data.name; } }
        public bool isLoaded { get { return Data != null && Data.isLoaded; } }
        public bool IsValid() { return Data != null; }

        public GameObject[] GetRootGameObjects()
        {
            var h = _handle;
            return StandIn.Player.objects.Where(g => !g.destroying && g.transform.parent == null && g.sceneHandle == h).ToArray();
        }

        public override int GetHashCode() { return _handle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other)._handle == _handle; }
        public static bool operator ==(Scene lhs, Scene rhs) { return lhs._handle == rhs._handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs._handle != rhs._handle; }
    }
}
