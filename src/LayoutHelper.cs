/*
 * A component with a Zenject injection method that takes an update manager.
 */
using UnityEngine;
using UniRx;
using Zenject;

public class LayoutHelper : MonoBehaviour
{
   
    public LayoutHelper()
    {
    }

    [Inject]
    private void OnInject(IUpdateManager UpdateManager)
    {
    }
    private void OnDestroy()
    {
    }
}
