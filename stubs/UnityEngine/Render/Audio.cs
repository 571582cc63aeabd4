// Stands in for UnityEngine.AudioSource and AudioClip. No sound is made: a source keeps its settings, and after Play
// it counts as playing until Stop, or, for a clip that doesn't loop, until the clip's length (over the pitch) has
// passed in real time. A clip without samples (the placeholder) has length 0, so it is over at once.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // No sound data here: a placeholder clip is empty.
        public float length { get { return 0f; } }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing, paused;
        float startedAt, elapsedBeforePause;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        public float time
        {
            get
            {
                if (clip == null) return 0f;
                float t = Elapsed();
                float len = clip.length;
                return len > 0f ? (loop ? t % len : System.Math.Min(t, len)) : 0f;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (!loop && Elapsed() >= clip.length) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            if (!paused) elapsedBeforePause = 0f;
            paused = false;
            startedAt = Time.realtimeSinceStartup;
        }

        public void Stop() { playing = false; paused = false; elapsedBeforePause = 0f; }

        public void Pause()
        {
            if (!playing) return;
            elapsedBeforePause = Elapsed();
            playing = false;
            paused = true;
        }

        float Elapsed()
        {
            float run = playing ? (Time.realtimeSinceStartup - startedAt) * System.Math.Abs(pitch) : 0f;
            return elapsedBeforePause + run;
        }
    }
}
