// Stand-in for the Unity engine: audio sources, clips and listener; play is recorded, nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip()
        {
        }

        public float length { get; set; } = 1f;
        public bool isReadyToPlay { get { return true; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int playCount { get; private set; }
        public AudioClip lastPlayedClip { get; private set; }

        public bool isPlaying
        {
            get
            {
                if (!_playing || clip == null) return false;
                if (!loop && Time.time - _startTime >= clip.length) _playing = false;
                return _playing;
            }
        }

        public float time
        {
            get { return isPlaying ? (Time.time - _startTime) % clip.length : 0f; }
        }

        public void Play()
        {
            Record(clip);
            _playing = clip != null;
            _startTime = Time.time;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Pause()
        {
            _playing = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Record(oneShot);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            Record(oneShot);
        }

        private void Record(AudioClip played)
        {
            playCount++;
            lastPlayedClip = played;
        }
    }
}
