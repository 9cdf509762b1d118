// Stand-in for the Unity engine: particle system play state (plays from its creation for its duration unless it loops); nothing is emitted.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Held in a readonly field so that Instantiate (which copies the other fields) leaves a clone its own start.
        private sealed class PlayState
        {
            public bool playing;
            public float startTime;
        }

        private readonly PlayState _state = new PlayState();

        public ParticleSystem()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }
        public float duration { get; set; } = 1f;

        public bool isPlaying
        {
            get
            {
                if (_state.playing && !loop && Time.time - _state.startTime >= duration) _state.playing = false;
                return _state.playing;
            }
        }

        public bool isStopped { get { return !isPlaying; } }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            _state.startTime = Time.time;
            _state.playing = true;
        }
    }
}
