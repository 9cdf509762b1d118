// Stand-in for the Unity engine: WWW download; nothing is fetched, an audio request gives a ready placeholder clip.
namespace UnityEngine
{
    public class WWW
    {
        private AudioClip _clip;

        public WWW(string url)
        {
            this.url = url;
        }

        public string url { get; private set; }

        public AudioClip GetAudioClip()
        {
            return GetAudioClip(true);
        }

        public AudioClip GetAudioClip(bool threeD)
        {
            if (_clip == null)
            {
                _clip = new AudioClip();
                _clip.name = System.IO.Path.GetFileNameWithoutExtension(url);
            }
            return _clip;
        }
    }
}
