// Stand-in for the Unity engine: AudioSource and AudioClip (playing state on the unscaled clock, as audio runs). Plays no sound.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        private bool _playing, _paused;
        private float _position, _resumedAt, _oneShotUntil;

        public AudioClip clip;
        public bool loop;
        public float volume = 1f, pitch = 1f;

        private float Position => _position + Time.realtimeSinceStartup - _resumedAt;

        /// <summary>True from Play until Stop, Pause or the clip's end (never ends when looping), or while a one-shot lasts.</summary>
        public bool isPlaying =>
            Time.realtimeSinceStartup < _oneShotUntil || (_playing && !_paused && clip != null && (loop || Position < clip.length));

        /// <summary>Starts the clip from the beginning, or resumes it when paused.</summary>
        public void Play()
        {
            if (!_paused)
                _position = 0f;
            _playing = true;
            _paused = false;
            _resumedAt = Time.realtimeSinceStartup;
        }

        public void PlayOneShot(AudioClip clip) => _oneShotUntil = Mathf.Max(_oneShotUntil, Time.realtimeSinceStartup + clip.length);

        public void Pause()
        {
            if (!_playing || _paused)
                return;
            _position = Position;
            _paused = true;
        }

        public void Stop()
        {
            _playing = _paused = false;
            _oneShotUntil = 0f;
        }
    }
}
