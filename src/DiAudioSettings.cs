/*
 * Reads and changes Unity's global audio configuration through an object with no fields of its
 * own. GetConfiguration and Reset work as a pair: fetch the current AudioConfiguration, edit it,
 * then pass it back to restart the audio system with those values.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiAudioSettings : IAudioSettings
{
    public DiAudioSettings()
    {
    }
    public void GetDSPBufferSize(out int bufferLength, out int numBuffers)
    {
        AudioSettings.GetDSPBufferSize(out bufferLength, out numBuffers);
    }
    public AudioConfiguration GetConfiguration()
    {
        return AudioSettings.GetConfiguration();
    }
    public bool Reset(AudioConfiguration config)
    {
        return AudioSettings.Reset(config);
    }
    public AudioSpeakerMode driverCapabilities
    {
        get
        {
            return AudioSettings.driverCapabilities;
        }
    }
    public AudioSpeakerMode speakerMode
    {
        get
        {
            return AudioSettings.speakerMode;
        }
        set
        {
            AudioSettings.speakerMode = value;
        }
    }
    /// <summary>
    /// Gives seconds on the audio system's own clock as a double, which schedules sounds more
    /// precisely than frame time.
    /// </summary>
    public double dspTime
    {
        get
        {
            return AudioSettings.dspTime;
        }
    }
    public int outputSampleRate
    {
        get
        {
            return AudioSettings.outputSampleRate;
        }
        set
        {
            AudioSettings.outputSampleRate = value;
        }
    }
}
