// Stand-in for Unity's UnityEngine.MonoBehaviour (Unity is not on these machines): script components whose messages
// (Awake, OnEnable, Start, Update, ...) the stand-in player loop finds by reflection, and their coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            StandIn.Player.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { var co = coroutines.Find(c => c.routine == routine); if (co != null) co.Stop(); }

        public void StopAllCoroutines() { foreach (var co in coroutines.ToArray()) co.Stop(); }
    }
}
