// Stand-in for the Unity engine's audio: clips with a length, sources that play on the simulated
// clock, mixers holding their exposed parameters, and the global pause. No sound is made.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
        public bool UnloadAudioData() => true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        float startedAt = -1;

        /// <summary>True from Play until the clip's length has passed (always while looping), or Stop.</summary>
        public bool isPlaying => startedAt >= 0 && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length);
        public void Play()
        {
            if (clip == null) return;
            startedAt = Time.realtimeSinceStartup;
        }
        public void Stop() => startedAt = -1;
    }

    public static class AudioListener
    {
        public static bool pause;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
