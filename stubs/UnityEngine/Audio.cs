// Stand-in for Unity's audio (UnityEngine, UnityEngine.Audio): no sound is made. A source keeps
// its clip, volume and play state, and a clip that does not loop stops once its length has played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>
        /// The stream flag is ignored and no sample data is held, unlike Unity, whose clip owns a
        /// sample buffer.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                length = (float)lengthSamples / frequency
            };
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> playing = new List<AudioSource>();
        private bool paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float reverbZoneMix { get; set; } = 1f;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public void Play()
        {
            time = 0f;
            paused = false;
            isPlaying = clip != null;
            if (isPlaying && !playing.Contains(this)) playing.Add(this);
        }
        public void Stop()
        {
            isPlaying = false;
            paused = false;
            time = 0f;
            playing.Remove(this);
        }
        public void Pause()
        {
            if (!isPlaying) return;
            paused = true;
            isPlaying = false;
        }
        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            isPlaying = true;
        }

        // Playback follows unscaled time, as sound does not stop with Time.timeScale.
        internal static void AdvanceAll(float dt)
        {
            foreach (AudioSource s in playing.ToArray())
            {
                if (s.destroyed || s.clip == null) { playing.Remove(s); continue; }
                if (!s.isPlaying) continue;
                s.time += dt * Mathf.Abs(s.pitch);
                if (s.time < s.clip.length) continue;
                if (s.loop) s.time = s.clip.length > 0f ? s.time % s.clip.length : 0f;
                else s.Stop();
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    /// <summary>A mixer with named groups; exposed parameters hold the values set on them.</summary>
    public class AudioMixer : Object
    {
        private readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public AudioMixer(string name, params string[] groupNames)
        {
            this.name = name;
            foreach (string g in groupNames) groups.Add(new AudioMixerGroup { name = g, audioMixer = this });
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(g => g.name.IndexOf(subPath, System.StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
        }
        /// <summary>
        /// Any name is accepted and true returned here, unlike Unity, which returns false for a
        /// parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string parameter, float value)
        {
            parameters[parameter] = value;
            return true;
        }
        public bool GetFloat(string parameter, out float value)
        {
            return parameters.TryGetValue(parameter, out value);
        }
    }
}
