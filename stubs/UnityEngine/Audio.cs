// Stand-in for Unity (not Unity's code): audio sources that play blank clips in step with the frames.
namespace UnityEngine
{
    /// <summary>
    /// A blank placeholder clip of a set length; there is no audio art and nothing is heard.
    /// </summary>
    public class AudioClip
    {
        public string name;
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int frequency)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float pitch = 1f;
        public float time;
        public bool isPlaying { get; private set; }
        private bool paused;

        public void Play()
        {
            time = 0f;
            paused = false;
            isPlaying = clip != null;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            isPlaying = false;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            paused = false;
            time = 0f;
        }

        internal override void Tick(float deltaTime)
        {
            if (!isPlaying) return;
            time += deltaTime * pitch;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }
}
