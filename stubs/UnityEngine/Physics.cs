// Stand-in for the Unity engine's physics: colliders, rigidbodies and trigger contacts, with no
// simulation. A plain headless replacement written for this project, not Unity's own code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal bool live => !m_destroyed && enabled && gameObject.activeInHierarchy;

        // World centre, axes and half sizes of the shape; a sphere has radius in halves.x.
        internal virtual void shape(out Vector3 centre, out Vector3[] axes, out Vector3 halves)
        {
            throw new NotSupportedException();
        }

        // The axis-aligned box around the shape.
        internal void bounds(out Vector3 min, out Vector3 max)
        {
            shape(out Vector3 c, out Vector3[] axes, out Vector3 h);
            Vector3 ext = this is SphereCollider ? new Vector3(h.x, h.x, h.x) : abs(axes[0]) * h.x + abs(axes[1]) * h.y + abs(axes[2]) * h.z;
            min = c - ext;
            max = c + ext;
        }

        static Vector3 abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void shape(out Vector3 centre, out Vector3[] axes, out Vector3 halves)
        {
            Transform tr = transform;
            Quaternion rot = tr.rotation;
            Vector3 s = tr.lossyScale;
            centre = tr.TransformPoint(center);
            axes = new[] { rot * new Vector3(1, 0, 0), rot * new Vector3(0, 1, 0), rot * new Vector3(0, 0, 1) };
            halves = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void shape(out Vector3 centre, out Vector3[] axes, out Vector3 halves)
        {
            Vector3 s = transform.lossyScale;
            centre = transform.TransformPoint(center);
            axes = null;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            halves = new Vector3(r, r, r);
        }
    }

    public enum RigidbodyConstraints
    {
        None
    }

    // Keeps the body's settings and the velocity that forces give it; bodies are not moved.
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
        public float mass = 1;

        public void AddRelativeForce(Vector3 force)
        {
            if (!isKinematic)
            {
                velocity += transform.rotation * force / mass;
            }
        }

        // Pushes away from the point, falling off to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float dist = away.magnitude;
            if (isKinematic || dist > explosionRadius)
            {
                return;
            }
            Vector3 dir = dist > 0 ? away / dist : new Vector3(0, 1, 0);
            velocity += dir * (explosionForce * (1 - dist / explosionRadius) / mass);
        }
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();

        // The colliders whose bounds meet the sphere.
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider col in Host.s_colliders)
            {
                if (!col.live)
                {
                    continue;
                }
                col.bounds(out Vector3 min, out Vector3 max);
                float dx = Math.Max(0, Math.Max(min.x - position.x, position.x - max.x));
                float dy = Math.Max(0, Math.Max(min.y - position.y, position.y - max.y));
                float dz = Math.Max(0, Math.Max(min.z - position.z, position.z - max.z));
                if (dx * dx + dy * dy + dz * dz <= radius * radius)
                {
                    found.Add(col);
                }
            }
            return found.ToArray();
        }

        // Each frame: pairs of live colliders, one of them at least a trigger, that start or stop
        // overlapping get OnTriggerEnter or OnTriggerExit on both objects. A pair that ends because a
        // collider went away gets no exit, as in the engine.
        internal static void step()
        {
            List<Collider> cols = new List<Collider>();
            List<(Vector3 c, Vector3[] axes, Vector3 h, float r)> shapes = new List<(Vector3, Vector3[], Vector3, float)>();
            foreach (Collider col in Host.s_colliders)
            {
                if (col.live)
                {
                    col.shape(out Vector3 c, out Vector3[] axes, out Vector3 h);
                    cols.Add(col);
                    shapes.Add((c, axes, h, h.magnitude));
                }
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if ((!cols[i].isTrigger && !cols[j].isTrigger) || (shapes[i].c - shapes[j].c).magnitude > shapes[i].r + shapes[j].r)
                    {
                        continue;
                    }
                    if (overlap(shapes[i].c, shapes[i].axes, shapes[i].h, shapes[j].c, shapes[j].axes, shapes[j].h))
                    {
                        (Collider, Collider) pair = (cols[i], cols[j]);
                        now.Add(pair);
                        if (!s_contacts.Contains(pair))
                        {
                            entered.Add(pair);
                        }
                    }
                }
            }
            List<(Collider, Collider)> left = new List<(Collider, Collider)>();
            foreach ((Collider, Collider) pair in s_contacts)
            {
                if (!now.Contains(pair) && pair.Item1.live && pair.Item2.live)
                {
                    left.Add(pair);
                }
            }
            s_contacts = now;
            foreach ((Collider a, Collider b) in entered)
            {
                tell(a, b, "OnTriggerEnter");
            }
            foreach ((Collider a, Collider b) in left)
            {
                tell(a, b, "OnTriggerExit");
            }
        }

        static void tell(Collider a, Collider b, string message)
        {
            foreach (Component c in a.gameObject.m_components.ToArray())
            {
                (c as MonoBehaviour)?.send(message, b);
            }
            foreach (Component c in b.gameObject.m_components.ToArray())
            {
                (c as MonoBehaviour)?.send(message, a);
            }
        }

        // Spheres have no axes. Boxes are tested on the separating axes of both.
        static bool overlap(Vector3 ca, Vector3[] aa, Vector3 ha, Vector3 cb, Vector3[] ab, Vector3 hb)
        {
            if (aa == null && ab == null)
            {
                return (ca - cb).magnitude <= ha.x + hb.x;
            }
            if (aa == null || ab == null)
            {
                return aa == null ? sphereBox(ca, ha.x, cb, ab, hb) : sphereBox(cb, hb.x, ca, aa, ha);
            }
            List<Vector3> tests = new List<Vector3>(aa);
            tests.AddRange(ab);
            foreach (Vector3 u in aa)
            {
                foreach (Vector3 v in ab)
                {
                    Vector3 cross = Vector3.Cross(u, v);
                    if (cross.magnitude > 1e-4f)
                    {
                        tests.Add(cross / cross.magnitude);
                    }
                }
            }
            Vector3 d = cb - ca;
            foreach (Vector3 axis in tests)
            {
                if (Math.Abs(Vector3.Dot(d, axis)) > reach(aa, ha, axis) + reach(ab, hb, axis))
                {
                    return false;
                }
            }
            return true;
        }

        static float reach(Vector3[] axes, Vector3 h, Vector3 axis)
        {
            return Math.Abs(Vector3.Dot(axes[0], axis)) * h.x + Math.Abs(Vector3.Dot(axes[1], axis)) * h.y + Math.Abs(Vector3.Dot(axes[2], axis)) * h.z;
        }

        static bool sphereBox(Vector3 sc, float r, Vector3 bc, Vector3[] axes, Vector3 h)
        {
            Vector3 d = sc - bc;
            float ox = Math.Max(0, Math.Abs(Vector3.Dot(d, axes[0])) - h.x);
            float oy = Math.Max(0, Math.Abs(Vector3.Dot(d, axes[1])) - h.y);
            float oz = Math.Max(0, Math.Abs(Vector3.Dot(d, axes[2])) - h.z);
            return ox * ox + oy * oy + oz * oz <= r * r;
        }
    }
}
