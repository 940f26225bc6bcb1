/*
 * Declares game audio control: mute flags, saving settings, a readiness signal, sound effects and
 * music.
 */
using System;
using UnityEngine;
using UniRx;

public interface IAudioManager {
bool SoundEffectMute { get; set; }
bool MusicMute { get; set; }
void SaveSettings ();
IObservable<Unit> WhenReady();
/// <summary>
/// The returned Guid is the value CancelSFX takes to stop this effect.
/// </summary>
Guid PlaySFX(string audioBlockPath, GameObject soundOrigin = null, float volumeMultiplier = 1f);
void CancelSFX(Guid audioSourceGuid);
void PlayMusic(string audioClipPath);
void PlayMusicOnce(string audioClipPath);
void CancelMusic();
}
