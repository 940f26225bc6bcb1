/*
 * Offers Unity's static AudioSource.PlayClipAtPoint, which spawns a temporary one-shot audio
 * object at position. The two-argument form plays at Unity's default volume of 1.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiAudioSource : IAudioSource
{
    public DiAudioSource()
    {
    }
    public void PlayClipAtPoint(AudioClip clip, Vector3 position)
    {
        AudioSource.PlayClipAtPoint(clip, position);
    }
    public void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
    {
        AudioSource.PlayClipAtPoint(clip, position, volume);
    }
}
