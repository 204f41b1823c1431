// Stand-in for UnityEngine.AudioClip and AudioSource: a playing source advances through its
// clip's samples with time and stops at its end unless it loops. Nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private int clipFrequency = 44100;
        private int clipSamples;

        public int frequency
        {
            get { return clipFrequency; }
        }

        public float length
        {
            get { return (float)clipSamples / clipFrequency; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.clipSamples = lengthSamples;
            clip.clipFrequency = frequency;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float pitch = 1f;
        public float volume = 1f;
        public int timeSamples;
        private bool playing;
        private float position;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = clip != null;
        }

        public void Pause()
        {
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            position = 0f;
            timeSamples = 0;
        }

        private void Update()
        {
            if (!playing || clip == null)
            {
                return;
            }
            position += Time.deltaTime * pitch;
            if (position >= clip.length)
            {
                if (loop && clip.length > 0f)
                {
                    position %= clip.length;
                }
                else
                {
                    Stop();
                    return;
                }
            }
            timeSamples = (int)(position * clip.frequency);
        }
    }
}
