/*
 * Declares playing a clip once at a world position, optionally at a given volume.
 */
using UnityEngine;

public interface IAudioSource {
void PlayClipAtPoint(AudioClip clip, Vector3 position);
void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume);
}
