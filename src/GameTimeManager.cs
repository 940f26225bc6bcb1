/*
 * Pauses by counting: each PauseGame sets the time scale to 0, and only the last matching
 * ResumeGame restores 1.
 */
using UnityEngine;
using Zenject;

public class GameTimeManager : IGameTimeManager
{
    [Inject] private ITime Time;

    public bool Paused { get { return _pauseCount > 0; } }
    public float TimeScale { get { return Time.timeScale; } set { Time.timeScale = value; } }

    private int _pauseCount;
    
    public void PauseGame() {
        ++_pauseCount;
        TimeScale = 0.0f;
    }
    public void ResumeGame() {
        // Extra resumes are logged and ignored, which keeps the count at zero or above.
        if (_pauseCount <= 0) {
            Debug.LogError("Redundant call of ResumeGame()");
            return;
        }

        --_pauseCount;
        if (_pauseCount <= 0) {
            TimeScale = 1.0f;
        }
    }
}
