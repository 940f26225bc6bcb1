/*
 * Turns three assigned objects (intro, idle and outro) on and off by index. Each public method
 * first fills the list from the serialized fields if it is still empty, so index 0, 1 and 2 map to
 * them in that order.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This has nothing to do with animations.  This folder
/// has states defined for other ui elements
/// </summary>
public class TargetIndicatorState : MonoBehaviour
{	
    [SerializeField]
    private GameObject Intro;
    [SerializeField]
    private GameObject Idle;
    [SerializeField]
    private GameObject Outro;

    /// <summary>
    /// This list stays empty until the first Hide or Show call fills it.
    /// </summary>
    ArrayList subStates = new ArrayList();

    void BuildArray()
    {
        subStates.Add(Intro);        
        subStates.Add(Idle);
        subStates.Add(Outro);        
    }

    public void HideStates()
    {
        if (subStates.Count == 0)
        {
            BuildArray();
        }

        for (int i = 0; i < subStates.Count; i++)
        {
            GameObject curUiState = subStates[i] as GameObject;
            curUiState.SetActive(false);
        }
    }

    public void ShowState(int state)
    {
        if (subStates.Count == 0)
        {
            BuildArray();
        }
        // The state argument must be 0, 1 or 2, matching the order used in BuildArray.
        GameObject curUiState = subStates[state] as GameObject;
        curUiState.SetActive(true);
    }    
    
    public void HideState(int state)
    {
        if (subStates.Count == 0)
        {
            BuildArray();
        }
        GameObject curUiState = subStates[state] as GameObject;
        curUiState.SetActive(false);
    }
}
