// Stand-in for UnityEngine (headless): AudioClip (length from the WAV header), AudioSource playing on the clock, AudioListener.
using System;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        internal static AudioClip FromWav(string name, byte[] b)
        {
            int byteRate = 0, data = 0;
            for (int i = 12; i + 8 <= b.Length; )
            {
                string id = Encoding.ASCII.GetString(b, i, 4);
                int size = BitConverter.ToInt32(b, i + 4);
                if (size < 0) break;
                if (id == "fmt " && i + 20 <= b.Length) byteRate = BitConverter.ToInt32(b, i + 16);
                if (id == "data") { data = Math.Min(size, b.Length - i - 8); break; }
                i += 8 + size + (size & 1);
            }
            return new AudioClip { name = name, length = byteRate > 0 ? (float)data / byteRate : 0 };
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    // Prints "play CLIP" when a clip starts and "stop CLIP" when it ends or is stopped.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        AudioClip cur;
        bool playing;
        double start;

        public bool isPlaying => playing;
        public float time
        {
            get => !playing || cur.length <= 0 ? 0 : (float)((Engine.clock - start) % cur.length);
            set => start = Engine.clock - value;
        }

        public void Play()
        {
            // An inactive or disabled source returns silently in this stub, unlike Unity, which
            // logs a warning that a disabled audio source can not play.
            if (clip == null || !isActiveAndEnabled) return;
            if (playing) Stop();
            cur = clip; playing = true; start = Engine.clock;
            Engine.Output("play " + clip.name);
            if (!Engine.audio.Contains(this)) Engine.audio.Add(this);
        }

        public void Stop()
        {
            if (!playing) return;
            playing = false;
            Engine.audio.Remove(this);
            Engine.Output("stop " + cur.name);
        }

        internal void Tick() { if (!loop && Engine.clock - start >= cur.length - 1e-6) Stop(); }
        internal override void Disabled() { Stop(); }
    }
}
