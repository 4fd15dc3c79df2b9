// Stand-in for Unity's particle system (UnityEngine): it holds whether it plays; no particles are
// simulated. Collision events are the ones the host queues with EngineHost.QueueParticleCollision.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public struct ParticleCollisionEvent
    {
        public ParticleCollisionEvent(Component colliderComponent, Vector3 intersection, Vector3 normal, Vector3 velocity)
        {
            this.colliderComponent = colliderComponent;
            this.intersection = intersection;
            this.normal = normal;
            this.velocity = velocity;
        }
        public Component colliderComponent { get; }
        public Vector3 intersection { get; }
        public Vector3 normal { get; }
        public Vector3 velocity { get; }
    }

    public static class ParticlePhysicsExtensions
    {
        private static readonly List<KeyValuePair<ParticleSystem, GameObject>> keys = new List<KeyValuePair<ParticleSystem, GameObject>>();
        private static readonly List<ParticleCollisionEvent> events = new List<ParticleCollisionEvent>();

        internal static void Queue(ParticleSystem ps, GameObject go, ParticleCollisionEvent e)
        {
            keys.Add(new KeyValuePair<ParticleSystem, GameObject>(ps, go));
            events.Add(e);
        }
        internal static void Clear() { keys.Clear(); events.Clear(); }

        // Fills the list with the queued events of this particle system against that object.
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            for (int i = 0; i < keys.Count; i++)
            {
                if (keys[i].Key == ps && keys[i].Value == go) collisionEvents.Add(events[i]);
            }
            return collisionEvents.Count;
        }
    }
}
