/*
 * Pauses, resumes and scales game time; Paused is read-only, while TimeScale can be set.
 */
using UnityEngine;

public interface IGameTimeManager {
    bool Paused { get; }
    float TimeScale { get; set; }

    void PauseGame();
    void ResumeGame();
}
