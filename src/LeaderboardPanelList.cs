/*
 * Holds the list of leaderboard panel objects set in the inspector; entry cells use the first
 * active one as their panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardPanelList : MonoBehaviour {
    #region Data Members
    [SerializeField]
    private List<GameObject> _leadeboardList;
    #endregion // Data Members

    #region Properties
    public List<GameObject> LeadeboardList {
        get {
            return _leadeboardList;
        }
    }
    #endregion // Properties
}
