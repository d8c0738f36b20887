// Stand-in for Unity's particle systems, new and legacy: plain holders; Play, Stop and Emit set their state. Only particles
// emitted with a position and velocity move, when the game calls Simulate, and tell of the colliders they enter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int particleCount { get; private set; }
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;

        readonly List<Particle> m_moving = new List<Particle>();

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { particleCount = 0; m_moving.Clear(); }
        public void Emit(int count) { particleCount += count; }

        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
        {
            particleCount++;
            m_moving.Add(new Particle { position = position, velocity = velocity, energy = lifetime });
        }

        /// <summary>
        /// Moves the particles emitted with a velocity by t and ends those whose lifetime is over. A
        /// particle entering an active collider's bounds sends OnParticleCollision to this system's
        /// object and to the collider's, as the collision module does with its messages on.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            List<Collider> colliders = Physics.Colliders(~0);
            for (int i = m_moving.Count - 1; i >= 0; i--)
            {
                Particle p = m_moving[i];
                Vector3 from = p.position;
                p.position += p.velocity * t;
                p.energy -= t;
                if (p.energy <= 0f)
                {
                    m_moving.RemoveAt(i);
                    continue;
                }
                m_moving[i] = p;
                foreach (Collider c in colliders)
                {
                    Bounds b = c.bounds;
                    if (b.Contains(p.position) && !b.Contains(from))
                    {
                        gameObject.SendMessage("OnParticleCollision", c.gameObject, SendMessageOptions.DontRequireReceiver);
                        c.gameObject.SendMessage("OnParticleCollision", gameObject, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        /// <summary>Collision events come only from a test; none here.</summary>
        public int GetSafeCollisionEventSize() { return 0; }
        public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents) { return 0; }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; set; }
    }

    public struct Particle
    {
        public Vector3 position { get; set; }
        public Vector3 velocity { get; set; }
        public Color color { get; set; }
        public float energy { get; set; }
    }

    public class ParticleEmitter : Component
    {
        Particle[] m_particles = new Particle[0];

        public bool emit { get; set; }
        public int particleCount { get { return m_particles.Length; } }

        public Particle[] particles
        {
            get { return (Particle[])m_particles.Clone(); }
            set { m_particles = (Particle[])value.Clone(); }
        }

        public void Emit(int count)
        {
            var list = new List<Particle>(m_particles);
            for (int i = 0; i < count; i++) list.Add(new Particle { position = transform.position, color = Color.white, energy = 1f });
            m_particles = list.ToArray();
        }

        public void ClearParticles() { m_particles = new Particle[0]; }
    }

    public class ParticleRenderer : Renderer
    {
        public float maxParticleSize { get; set; } = 0.25f;
    }
}
