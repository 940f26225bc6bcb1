/*
 * Disables the GameSparksUnity component on the same object in its first LateUpdate, then removes
 * this script.
 */
using UnityEngine;

[RequireComponent(typeof(GameSparksUnity))]
public class GameSparksGuiHider : MonoBehaviour
{
    private GameSparksUnity _gameSparksUnity;

    void Start()
    {
        _gameSparksUnity = GetComponent<GameSparksUnity>();
        // Start still checks for the component and throws if it is missing, even though
        // RequireComponent is declared.
        if(_gameSparksUnity == null)
        {
            throw new System.NullReferenceException("Requires a GameSparksUnity component");
        }
    }

    void LateUpdate()
    {
        if (_gameSparksUnity.enabled)
        {
            _gameSparksUnity.enabled = false;
        }
        // This runs whether or not the component was enabled, so the disable check happens only
        // once.
        Destroy(this);
    }
}
