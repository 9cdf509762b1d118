// Stand-in for the Unity engine: audio sources, clips and listener; sources keep their settings, nothing is heard.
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
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
