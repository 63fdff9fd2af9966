// Stand-in for the Unity engine, so that the scripts run here: axis-aligned box colliders, rays,
// and the trigger and collision messages between overlapping colliders. No rigid-body dynamics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        public abstract Bounds bounds { get; }

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody body) return body;
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        /// <summary>World bounds; the levels have no rotated or scaled colliders.</summary>
        public override Bounds bounds => new Bounds(transform.position + transform.rotation * center, size);
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = FreezeRotationX | FreezeRotationY | FreezeRotationZ,
    }

    public struct RaycastHit
    {
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public class Collision
    {
        public readonly Collider collider;
        public Collision(Collider collider) { this.collider = collider; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Collider[] Live() => Engine.objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToArray();

        /// <summary>
        /// The nearest enabled collider on a layer in the mask that the ray enters within
        /// maxDistance; a collider that the ray starts inside is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (Collider collider in Live())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                if (Enter(collider.bounds, origin, dir, out float distance) && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { distance = distance, collider = collider };
                    found = true;
                }
            }
            return found;
        }

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : (i == 1 ? v.y : v.z);

        static bool Enter(Bounds box, Vector3 origin, Vector3 dir, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = Axis(origin, i), d = Axis(dir, i), lo = Axis(box.min, i), hi = Axis(box.max, i);
                if (Math.Abs(d) < 1e-7f)
                {
                    if (o < lo || o > hi) near = float.PositiveInfinity;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near >= 0f && near <= far;
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;

        /// <summary>
        /// Sends the enter and exit messages for the pairs that started or stopped overlapping. A
        /// pair counts where one side has a Rigidbody and the two are not under the same one.
        /// </summary>
        internal static void Simulate()
        {
            Collider[] live = Live();
            Bounds[] bounds = live.Select(c => c.bounds).ToArray();
            Rigidbody[] bodies = live.Select(c => c.attachedRigidbody).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                    if ((bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && Overlap(bounds[i], bounds[j]))
                        now.Add((live[i], live[j]));
            HashSet<(Collider, Collider)> before = touching;
            touching = now;
            // Only Enter and Exit are sent, whereas Unity also sends the Stay messages on every
            // physics step while a pair keeps overlapping.
            foreach ((Collider, Collider) pair in now.Where(p => !before.Contains(p)).ToArray()) Contact(pair, "Enter");
            foreach ((Collider, Collider) pair in before.Where(p => !now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)).ToArray())
                Contact(pair, "Exit");
        }

        static void Contact((Collider a, Collider b) pair, string phase)
        {
            if (pair.a.isTrigger || pair.b.isTrigger)
            {
                Engine.Message(pair.a.gameObject, "OnTrigger" + phase, pair.b);
                Engine.Message(pair.b.gameObject, "OnTrigger" + phase, pair.a);
            }
            else
            {
                Engine.Message(pair.a.gameObject, "OnCollision" + phase, new Collision(pair.b));
                Engine.Message(pair.b.gameObject, "OnCollision" + phase, new Collision(pair.a));
            }
        }

        internal static void Reset() => touching.Clear();
    }
}
