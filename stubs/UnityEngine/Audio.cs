// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio sources and mixers keep their settings; nothing sounds.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>True from Play until Stop or Pause.</summary>
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Object> _parts = new Dictionary<string, Object>();
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool SetFloat(string name, float value)
        {
            // Unity returns false for a name that is not an exposed parameter; this stub stores
            // any name and always returns true.
            _floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return _floats.TryGetValue(name, out value); }

        private T Part<T>(string name) where T : Object, new()
        {
            if (!_parts.TryGetValue(typeof(T).Name + name, out Object part)) _parts[typeof(T).Name + name] = part = new T { name = name };
            return (T)part;
        }

        // One group named after the path asked for.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            // Unity gives an empty array or null when nothing matches; here a part is made on
            // first request and the same one is returned for that name.
            AudioMixerGroup group = Part<AudioMixerGroup>(subPath);
            group.audioMixer = this;
            return new[] { group };
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            AudioMixerSnapshot snapshot = Part<AudioMixerSnapshot>(name);
            snapshot.audioMixer = this;
            return snapshot;
        }

    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        public void TransitionTo(float timeToReach) { }
    }
}
