// Stand-in for the Unity engine: audio sources and clips hold their settings; nothing plays.
namespace UnityEngine
{
    /// <summary>
    /// Settings are plain fields; SetCustomCurve drops its curve, unlike Unity, which applies it to
    /// the source.
    /// </summary>
    public enum AudioRolloffMode { Custom = 2 }
    public enum AudioSourceCurveType { CustomRolloff }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float spatialBlend;
        public float minDistance = 1f;
        public bool playOnAwake = true;
        public bool bypassReverbZones;
        public AudioRolloffMode rolloffMode;

        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) { }
        public void Play() { }
        public void UnPause() { }
    }
}
