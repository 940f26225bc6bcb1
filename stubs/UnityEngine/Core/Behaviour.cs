// Stand-in for Unity's UnityEngine.Behaviour (Unity is not on these machines): a component that can be enabled;
// enabling a MonoBehaviour runs its OnEnable/OnDisable through the stand-in player loop.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && !destroyed) StandIn.Player.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }
}
