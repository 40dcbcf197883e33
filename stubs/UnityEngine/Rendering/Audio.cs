// Stand-in for Unity's AudioSource and AudioClip: playback state and position advance with the frame clock; nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        bool playing, paused;
        float offset, since, oneShotUntil;

        static float Now { get { return Time.unscaledTime; } }

        /// <summary>A source that has played to the end of its clip stops and goes back to 0.</summary>
        void Settle()
        {
            if (playing && (clip == null || offset + Now - since >= clip.length))
            {
                playing = false;
                offset = 0;
            }
        }

        public bool isPlaying { get { Settle(); return playing || Now < oneShotUntil; } }

        /// <summary>The position in the clip, in seconds.</summary>
        public float time
        {
            get { Settle(); return playing ? offset + Now - since : offset; }
            set
            {
                offset = clip == null ? 0 : Mathf.Clamp(value, 0, clip.length);
                since = Now;
            }
        }

        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(time * clip.frequency); }
            set { time = clip == null ? 0 : (float)value / clip.frequency; }
        }

        /// <summary>Plays from the position set while stopped, else from the start.</summary>
        public void Play()
        {
            Settle();
            if (playing || paused) offset = 0;
            playing = clip != null;
            paused = false;
            since = Now;
        }

        public void Stop()
        {
            playing = paused = false;
            offset = 0;
        }

        public void Pause()
        {
            Settle();
            if (!playing) return;
            offset += Now - since;
            playing = false;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            playing = true;
            since = Now;
        }

        /// <summary>Plays the clip once over whatever plays; it counts in isPlaying while it lasts.</summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null) oneShotUntil = Mathf.Max(oneShotUntil, Now + oneShot.length);
        }
    }

    public class AudioClip : Object
    {
        float[] data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>The length in seconds.</summary>
        public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }

        /// <summary>Copies interleaved samples in from the sample offset; they are kept.</summary>
        public bool SetData(float[] values, int offsetSamples)
        {
            if (data == null) data = new float[samples * channels];
            int start = offsetSamples * channels;
            System.Array.Copy(values, 0, data, start, System.Math.Min(values.Length, data.Length - start));
            return true;
        }
    }
}
