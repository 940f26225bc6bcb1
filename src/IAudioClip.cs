/*
 * Declares creating an audio clip by name, sample length, channel count and frequency, optionally
 * with callbacks that supply sample data and respond to position changes.
 */
using UnityEngine;

public interface IAudioClip {

AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream);
AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, AudioClip.PCMReaderCallback pcmreadercallback);
AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, AudioClip.PCMReaderCallback pcmreadercallback, AudioClip.PCMSetPositionCallback pcmsetpositioncallback);

}
