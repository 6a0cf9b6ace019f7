// Stand-in for the Unity engine: ParticleSystem keeps its settings and play state; no particle is simulated (particleCount is 0).
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public class ParticleSystemRenderer : Renderer { }

    // As in Unity, adding a particle system adds its renderer too.
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        private bool _playing;
        private bool _paused;

        // Settings shared by the modules and the legacy properties.
        [SerializeField] internal float _duration = 5f;
        [SerializeField] internal bool _loop = true;
        [SerializeField] internal MinMaxCurve _startLifetime = 5f;
        [SerializeField] internal MinMaxCurve _startSpeed = 5f;
        [SerializeField] internal MinMaxCurve _startSize = 1f;
        [SerializeField] internal MinMaxCurve _startRotation = 0f;
        [SerializeField] internal MinMaxGradient _startColor = Color.white;
        [SerializeField] internal MinMaxCurve _gravityModifier = 0f;
        [SerializeField] internal float _simulationSpeed = 1f;
        [SerializeField] internal bool _playOnAwake = true;
        [SerializeField] internal int _maxParticles = 1000;
        [SerializeField] internal ParticleSystemSimulationSpace _simulationSpace;
        [SerializeField] internal bool _emissionEnabled = true;
        [SerializeField] internal MinMaxCurve _rateOverTime = 10f;

        public bool isPlaying => _playing && !_paused;
        public bool isPaused => _paused;
        public bool isStopped => !_playing;
        public bool isEmitting => _playing && !_paused && _emissionEnabled;
        public bool IsAlive() => _playing;
        public bool IsAlive(bool withChildren) => _playing;
        public int particleCount => 0;
        public float time { get; set; }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        // Legacy (pre-5.5) properties, still used beside main.
        public Color startColor { get => _startColor.color; set => _startColor = value; }
        public float startSize { get => _startSize.constant; set => _startSize = value; }
        public float startLifetime { get => _startLifetime.constant; set => _startLifetime = value; }
        public float startSpeed { get => _startSpeed.constant; set => _startSpeed = value; }
        public float startRotation { get => _startRotation.constant; set => _startRotation = value; }
        public float gravityModifier { get => _gravityModifier.constant; set => _gravityModifier = value; }
        public bool enableEmission { get => _emissionEnabled; set => _emissionEnabled = value; }
        public float emissionRate { get => _rateOverTime.constant; set => _rateOverTime = value; }
        public bool loop { get => _loop; set => _loop = value; }
        public float duration => _duration;
        public float playbackSpeed { get => _simulationSpeed; set => _simulationSpeed = value; }
        public int maxParticles { get => _maxParticles; set => _maxParticles = value; }

        public void Play() => Play(true);
        public void Play(bool withChildren) => ForEach(withChildren, p => { p._playing = true; p._paused = false; });
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => ForEach(withChildren, p => { p._playing = false; p._paused = false; });
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => Stop(withChildren);
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) => ForEach(withChildren, p => { if (p._playing) p._paused = true; });
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren) { }
        public void Emit(int count) { }

        /// <summary>No particles are alive: copies nothing and answers 0.</summary>
        public int GetParticles(Particle[] particles) => 0;
        public int GetParticles(Particle[] particles, int size) => 0;
        public void SetParticles(Particle[] particles, int size) { }
        public void SetParticles(Particle[] particles) { }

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

            public float duration { get => _owner._duration; set => _owner._duration = value; }
            public bool loop { get => _owner._loop; set => _owner._loop = value; }
            public MinMaxCurve startLifetime { get => _owner._startLifetime; set => _owner._startLifetime = value; }
            public MinMaxCurve startSpeed { get => _owner._startSpeed; set => _owner._startSpeed = value; }
            public MinMaxCurve startSize { get => _owner._startSize; set => _owner._startSize = value; }
            public MinMaxCurve startRotation { get => _owner._startRotation; set => _owner._startRotation = value; }
            public MinMaxGradient startColor { get => _owner._startColor; set => _owner._startColor = value; }
            public MinMaxCurve gravityModifier { get => _owner._gravityModifier; set => _owner._gravityModifier = value; }
            public float simulationSpeed { get => _owner._simulationSpeed; set => _owner._simulationSpeed = value; }
            public bool playOnAwake { get => _owner._playOnAwake; set => _owner._playOnAwake = value; }
            public int maxParticles { get => _owner._maxParticles; set => _owner._maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => _owner._simulationSpace; set => _owner._simulationSpace = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _owner;

            internal EmissionModule(ParticleSystem owner) { _owner = owner; }

            public bool enabled { get => _owner._emissionEnabled; set => _owner._emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => _owner._rateOverTime; set => _owner._rateOverTime = value; }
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
            public MinMaxCurve(float min, float max) { mode = MinMaxCurveMode.TwoConstants; constantMin = min; constantMax = max; curve = null; }

            public float constant { get => constantMax; set => constantMax = value; }

            public float Evaluate(float time) => mode == MinMaxCurveMode.TwoConstants ? constantMin + (constantMax - constantMin) * 0.5f : mode == MinMaxCurveMode.Curve && curve != null ? curve.Evaluate(time) * constantMax : constantMax;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color color) { colorMin = color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; }

            public Color color { get => colorMax; set { colorMin = value; colorMax = value; } }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startLifetime { get; set; }
            public float remainingLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public float rotation { get; set; }
            public uint randomSeed { get; set; }
        }
    }
}
