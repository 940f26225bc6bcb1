// Stand-in for Unity's UnityEngine.UI.ToggleGroup (Unity is not on these machines): keeps one toggle on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn); }

        internal bool AnyOtherOn(Toggle toggle) { return toggles.Any(t => t != toggle && t.isOn); }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in toggles.ToArray())
                if (t != toggle) t.isOn = false;
        }
    }
}
