// Stand-in for the Unity engine: ParticleSystem keeps its settings and play state; playing with emission on, it holds a burst of particles (nothing is simulated or drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer { }

    // As in Unity, adding a particle system adds its renderer too.
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        private const int BurstCount = 10;
        private bool _playing;
        private bool _paused;
        [SerializeField] internal MinMaxCurve _startLifetime = 5f;
        [SerializeField] internal MinMaxCurve _startSize = 1f;
        [SerializeField] internal MinMaxGradient _startColor = Color.white;
        [SerializeField] internal MinMaxCurve _gravityModifier = 0f;
        [SerializeField] internal bool _emissionEnabled = true;
        private readonly List<Particle> _particles = new List<Particle>();

        public bool isPlaying => _playing && !_paused;
        public int particleCount => _particles.Count;
        public uint randomSeed { get; set; }

        public MainModule main => new MainModule(this);

        // Legacy (pre-5.5) properties, still used beside main.
        public Color startColor { get => _startColor.color; set => _startColor = value; }
        public float startSize { get => _startSize.constant; set => _startSize = value; }
        public float startLifetime { get => _startLifetime.constant; set => _startLifetime = value; }
        public bool enableEmission { get => _emissionEnabled; set => _emissionEnabled = value; }

        public void Play() => Play(true);
        public void Play(bool withChildren) => ForEach(withChildren, p => { if (!p._playing) p.Burst(); p._playing = true; p._paused = false; });
        public void Stop() => Stop(true);
        /// <summary>
        /// Stopping clears every live particle at once, unlike Unity, whose Stop() defaults to
        /// stopping emission only and lets the particles already alive run out their lifetime.
        /// </summary>
        public void Stop(bool withChildren) => ForEach(withChildren, p => { p._playing = false; p._paused = false; p._particles.Clear(); });

        /// <summary>Copies the live particles into the array, as many as fit, and answers how many it copied.</summary>
        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, _particles.Count);
            _particles.CopyTo(0, particles, 0, count);
            return count;
        }

        /// <summary>The first size entries become the live particles.</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            _particles.Clear();
            for (int i = 0; i < size; i++) _particles.Add(particles[i]);
        }

        /// <summary>Starting to play with emission on emits the burst at the system's position; they live until it stops.</summary>
        private void Burst()
        {
            if (!_emissionEnabled) return;
            for (int i = 0; i < BurstCount; i++)
            {
                // All burst particles start at the same position with zero velocity and no
                // randomness, unlike Unity, which spreads emitted particles through the shape
                // module.
                _particles.Add(new Particle { position = transform.position, startLifetime = _startLifetime.constant, remainingLifetime = _startLifetime.constant });
            }
        }

        private void ForEach(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren)
            {
                action(this);
                return;
            }
            action(this);
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
            {
                if (p != this) action(p);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _owner;

            internal MainModule(ParticleSystem owner) { _owner = owner; }
            public MinMaxGradient startColor { get => _owner._startColor; set => _owner._startColor = value; }
            public MinMaxCurve gravityModifier { get => _owner._gravityModifier; set => _owner._gravityModifier = value; }
        }

        public enum MinMaxCurveMode
        {
            Constant = 0,
            Curve = 1,
            TwoCurves = 2,
            TwoConstants = 3
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public MinMaxCurveMode mode;
            public float constantMin;
            public float constantMax;
            public AnimationCurve curve;

            public MinMaxCurve(float constant) { mode = MinMaxCurveMode.Constant; constantMin = 0f; constantMax = constant; curve = null; }

            public float constant { get => constantMax; set => constantMax = value; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color color) { colorMin = color; colorMax = color; }

            public Color color { get => colorMax; set { colorMin = value; colorMax = value; } }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startLifetime { get; set; }
            public float remainingLifetime { get; set; }
        }
    }
}
