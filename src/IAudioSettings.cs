/*
 * Exposes audio output settings and configuration; GetDSPBufferSize returns the buffer length and
 * the buffer count through out parameters.
 */
using UnityEngine;

public interface IAudioSettings {
AudioSpeakerMode driverCapabilities { get; }
AudioSpeakerMode speakerMode { get; set; }
double dspTime { get; }
int outputSampleRate { get; set; }
void GetDSPBufferSize(out int bufferLength, out int numBuffers);
AudioConfiguration GetConfiguration();
bool Reset(AudioConfiguration config);
}
