// Stands in for UnityEngine.ParticleSystem (Unity 5 API). Nothing is drawn, but the particles are real: a buffer that
// SetParticles/GetParticles fill and read, aged by game time (Time.time, times playbackSpeed) whenever the system
// is asked about them. A playing system with emission on emits `emissionRate` particles a second at its origin; a
// non-looping one stops emitting after `duration`. Like Unity's, it plays on its own (playOnAwake) until told otherwise.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float rotation { get; set; }
            public float startSize { get; set; }
            public float startLifetime { get; set; }
            public float lifetime { get; set; }
            public Color32 startColor { get; set; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }

        static readonly System.Random random = new System.Random();

        readonly List<Particle> particles = new List<Particle>();
        bool started, playing, paused;
        float lastTime, systemTime, emitDebt;
        internal bool emissionEnabled = true;

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float playbackSpeed { get; set; } = 1f;
        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public float emissionRate { get; set; } = 10f;
        public int maxParticles { get; set; } = 1000;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public bool isPlaying { get { Advance(); return playing; } }
        public int particleCount { get { Advance(); return particles.Count; } }

        public void Play()
        {
            Advance();
            if (!playing) { if (!paused) systemTime = 0f; playing = true; paused = false; }
        }

        public void Stop() { Advance(); playing = false; paused = false; }
        public void Pause() { Advance(); playing = false; paused = true; }

        public void Clear() { Advance(); particles.Clear(); }

        public bool IsAlive() { Advance(); return playing || particles.Count > 0; }

        // Restarts and runs t seconds at once, then holds paused (as Unity's Simulate does).
        public void Simulate(float t)
        {
            Advance();
            particles.Clear();
            systemTime = 0f;
            emitDebt = 0f;
            playing = true;
            Step(t);
            playing = false;
            paused = true;
        }

        public int GetParticles(Particle[] particles)
        {
            Advance();
            int n = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            Advance();
            this.particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
                if (particles[i].lifetime > 0f) this.particles.Add(particles[i]);
        }

        // Brings the buffer up to the present game time.
        void Advance()
        {
            float now = Time.time;
            // The clock starts at the first member called on the system, not when the object wakes
            // as in Unity, so game time before that call neither ages nor emits particles, and
            // playOnAwake is read only then.
            if (!started)
            {
                started = true;
                lastTime = now;
                if (playOnAwake) playing = true;
                return;
            }
            float dt = now - lastTime;
            lastTime = now;
            if (dt > 0f && !paused) Step(dt * playbackSpeed);
        }

        void Step(float dt)
        {
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.lifetime -= dt;
                if (p.lifetime <= 0f) { particles.RemoveAt(i); continue; }
                p.position += p.velocity * dt;
                particles[i] = p;
            }
            if (!playing) return;
            float emitTime = dt;
            systemTime += dt;
            if (!loop && systemTime >= duration)
            {
                emitTime = Math.Max(0f, dt - (systemTime - duration));
                playing = false;
            }
            if (!emissionEnabled) return;
            emitDebt += emissionRate * emitTime;
            while (emitDebt >= 1f)
            {
                emitDebt -= 1f;
                if (particles.Count < maxParticles) particles.Add(NewParticle());
            }
        }

        Particle NewParticle()
        {
            // Each particle starts at the origin and heads in a random direction (a random point
            // in a cube, normalized), unlike Unity, whose default emission shape is a cone.
            var dir = new Vector3((float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f);
            return new Particle
            {
                position = Vector3.zero,
                velocity = dir.normalized * startSpeed,
                startSize = startSize,
                startLifetime = startLifetime,
                lifetime = startLifetime,
                startColor = startColor
            };
        }
    }
}
