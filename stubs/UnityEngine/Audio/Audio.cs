// Stand-in for Unity's audio API (Unity is not on these machines): AudioSource, AudioClip, AudioListener, AudioSettings and
// their enums. Nothing is heard: sources keep what is set and never play, clips keep their sample counts, the listener has
// no output.
namespace UnityEngine
{
    public enum AudioSpeakerMode { Raw, Mono, Stereo, Quad, Surround, Mode5point1, Mode7point1, Prologic }

    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public struct AudioConfiguration
    {
        public AudioSpeakerMode speakerMode;
        public int dspBufferSize;
        public int sampleRate;
        public int numRealVoices;
        public int numVirtualVoices;
    }

    public sealed class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }

        /// <summary>
        /// Both callback overloads ignore the PCM callbacks and the stream flag. Unity calls the
        /// reader callback to fill the clip's samples, but here the clip only keeps its name and
        /// its counts.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
        {
            return Create(name, lengthSamples, channels, frequency, stream);
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            return Create(name, lengthSamples, channels, frequency, stream);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get { return false; } }

        public void Play() { }
        public void Stop() { }

        /// <summary>
        /// Nothing is created or heard. Unity makes a temporary object with its own AudioSource at
        /// the given position and plays the clip there.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }

        public static void GetOutputData(float[] samples, int channel) { System.Array.Clear(samples, 0, samples.Length); }
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
    }

    public sealed class AudioSettings
    {
        static AudioConfiguration _config = new AudioConfiguration
        {
            speakerMode = AudioSpeakerMode.Stereo, dspBufferSize = 1024, sampleRate = 48000, numRealVoices = 32, numVirtualVoices = 512
        };

        public static AudioSpeakerMode driverCapabilities { get { return AudioSpeakerMode.Stereo; } }
        public static AudioSpeakerMode speakerMode { get { return _config.speakerMode; } set { _config.speakerMode = value; } }
        public static int outputSampleRate { get { return _config.sampleRate; } set { _config.sampleRate = value; } }
        public static double dspTime { get { return Time.realtimeSinceStartup; } }

        public static void GetDSPBufferSize(out int bufferLength, out int numBuffers) { bufferLength = _config.dspBufferSize; numBuffers = 4; }
        public static AudioConfiguration GetConfiguration() { return _config; }
        public static bool Reset(AudioConfiguration config) { _config = config; return true; }
    }
}
