// Stand-in for the Unity engine: ParticleSystem (playing state on the game clock; no particles are drawn). Renders nothing.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Holds only one constant colour; Unity's MinMaxGradient also has gradient, two-colour and
        /// random modes.
        /// </summary>
        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        /// <summary>The main module: a view onto its system's settings.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public MinMaxGradient startColor { get => _system.startColor; set => _system.startColor = value.color; }
            public float duration { get => _system._duration; set => _system._duration = value; }
            public bool loop { get => _system._loop; set => _system._loop = value; }
            public float startLifetime { get => _system._lifetime; set => _system._lifetime = value; }
        }

        /// <summary>
        /// Lifetime is one fixed number here, so IsAlive is a timer and not a count of live
        /// particles as in Unity: a non-looping system played at time 0 with duration 5 and
        /// lifetime 5 is playing until 5 and alive until 10.
        /// </summary>
        private float _duration = 5f, _lifetime = 5f, _started, _aliveUntil;
        private bool _loop = true, _playing;

        public Color startColor = Color.white;

        public MainModule main => new MainModule(this);

        /// <summary>Playing until Stop, or until its duration passes when it does not loop.</summary>
        public bool isPlaying
        {
            get
            {
                if (_playing && !_loop && Time.time >= _started + _duration)
                {
                    _playing = false;
                    _aliveUntil = _started + _duration + _lifetime;
                }
                return _playing;
            }
        }

        private ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren))
                if (!s.isPlaying)
                {
                    s._playing = true;
                    s._started = Time.time;
                }
        }

        /// <summary>Stops emitting; the particles outlive it by their lifetime unless cleared.</summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem s in Systems(withChildren))
            {
                if (s.isPlaying)
                    s._aliveUntil = Time.time + s._lifetime;
                s._playing = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                    s._aliveUntil = 0f;
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren))
                s._aliveUntil = 0f;
        }

        /// <summary>Whether it (or a child) still emits or has particles.</summary>
        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem s in Systems(withChildren))
                if (s.isPlaying || Time.time < s._aliveUntil)
                    return true;
            return false;
        }
    }
}
