/*
 * Exposes listener volume and pause, and sampling of output and spectrum data.
 */
using UnityEngine;

public interface IAudioListener {
float volume { get; set; }
bool pause { get; set; }
void GetOutputData(float[] samples, int channel);
void GetSpectrumData(float[] samples, int channel, FFTWindow window);
}
