/*
 * Gives object access to the global AudioListener's static output, spectrum, volume and pause
 * state, so every instance sees and changes the same values.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
public class DiAudioListener : IAudioListener
{
    public DiAudioListener()
    {
    }
    public void GetOutputData(float[] samples, int channel)
    {
        AudioListener.GetOutputData(samples, channel);
    }
    /// <summary>
    /// samples is filled in place, and Unity requires its length to be a power of two from 64 to
    /// 8192 for spectrum data.
    /// </summary>
    public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
    {
        AudioListener.GetSpectrumData(samples, channel, window);
    }
    public float volume
    {
        get
        {
            return AudioListener.volume;
        }
        set
        {
            AudioListener.volume = value;
        }
    }
    public bool pause
    {
        get
        {
            return AudioListener.pause;
        }
        set
        {
            AudioListener.pause = value;
        }
    }
}
