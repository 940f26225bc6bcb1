/*
 * Starts either the front-end music or the find-match music.
 */
using UnityEngine;
using Zenject;

public interface IFortressAudioUtility
{
    void PlayFrontEndMusic();
    void PlayFindMatchMusic();
}
