/*
 * Forwards to Unity's AudioClip.Create overloads so clips can be built procedurally through an
 * object instead of the static API.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiAudioClip : IAudioClip
{
    public DiAudioClip()
    {
    }
    public AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
    {
        return AudioClip.Create(name, lengthSamples, channels, frequency, stream);
    }
    public AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, AudioClip.PCMReaderCallback pcmreadercallback)
    {
        return AudioClip.Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback);
    }
    /// <summary>
    /// lengthSamples counts samples per channel, so one second of stereo at 44100 Hz is
    /// lengthSamples 44100, channels 2, frequency 44100. With stream true, Unity pulls the data
    /// through pcmreadercallback as the clip plays.
    /// </summary>
    public AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, AudioClip.PCMReaderCallback pcmreadercallback, AudioClip.PCMSetPositionCallback pcmsetpositioncallback)
    {
        return AudioClip.Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback, pcmsetpositioncallback);
    }
}
