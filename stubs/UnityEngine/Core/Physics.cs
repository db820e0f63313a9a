// Stand-in for the Unity engine (UnityEngine): plain physics with world-space boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                velocity += Change(force, mode);
            }
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                angularVelocity += Change(torque, mode);
            }
        }

        private Vector3 Change(Vector3 f, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force:
                    return f * (Time.fixedDeltaTime / m);
                case ForceMode.Acceleration:
                    return f * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return f / m;
            }
            return f;
        }

        internal Vector3 Frozen(Vector3 v, int shift)
        {
            int c = (int)constraints >> shift;
            return new Vector3((c & 2) != 0 ? 0f : v.x, (c & 4) != 0 ? 0f : v.y, (c & 8) != 0 ? 0f : v.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 center, size;
                LocalBox(out center, out size);
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(corner, size)));
                }
                return b;
            }
        }

        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            // Spheres and capsules act as their bounding boxes for rays and contacts. Unity tests
            // the true rounded shape.
            s = Vector3.one * (radius * 2f);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = Vector3.one * (radius * 2f);
            s[direction] = Math.Max(height, radius * 2f);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            // A mesh collider with no mesh still acts as a unit box here. In Unity it has no shape
            // and hits nothing.
            if (sharedMesh == null)
            {
                base.LocalBox(out c, out s);
                return;
            }
            c = sharedMesh.bounds.center;
            s = sharedMesh.bounds.size;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        private const float kContact = 0.01f;
        private static List<Collider[]> s_contacts = new List<Collider[]>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        #region Queries
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            Ray ray = new Ray(origin, direction);
            bool found = false;
            foreach (Collider c in ActiveColliders())
            {
                Bounds b = c.bounds;
                float d;
                if (!b.Contains(origin) && b.IntersectRay(ray, out d) && d <= maxDistance)
                {
                    maxDistance = d;
                    found = true;
                    hitInfo = new RaycastHit();
                    hitInfo.point = ray.GetPoint(d);
                    hitInfo.distance = d;
                    hitInfo.normal = FaceNormal(b, hitInfo.point);
                    hitInfo.collider = c;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end));
        }

        private static Vector3 FaceNormal(Bounds b, Vector3 p)
        {
            Vector3 lo = b.min, hi = b.max, n = Vector3.zero;
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(p[i] - lo[i]) < best)
                {
                    best = Math.Abs(p[i] - lo[i]);
                    n = Vector3.zero;
                    n[i] = -1f;
                }
                if (Math.Abs(p[i] - hi[i]) < best)
                {
                    best = Math.Abs(p[i] - hi[i]);
                    n = Vector3.zero;
                    n[i] = 1f;
                }
            }
            return n;
        }
        #endregion

        #region Simulation
        private static List<Collider> ActiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Component c in Engine.s_components)
            {
                Collider col = c as Collider;
                if (col != null && col.enabled && !col.m_destroyed && col.m_gameObject.activeInHierarchy)
                {
                    list.Add(col);
                }
            }
            return list;
        }

        internal static void Step(float dt)
        {
            List<Collider> colliders = ActiveColliders();
            Dictionary<Collider, Rigidbody> bodies = new Dictionary<Collider, Rigidbody>();
            foreach (Collider c in colliders)
            {
                bodies[c] = c.attachedRigidbody;
            }
            foreach (Component comp in Engine.s_components.ToArray())
            {
                Rigidbody rb = comp as Rigidbody;
                if (rb != null && !rb.isKinematic && !rb.m_destroyed && rb.m_gameObject.activeInHierarchy)
                {
                    Integrate(rb, dt, colliders, bodies);
                }
            }
            List<Collider[]> now = new List<Collider[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[a], rb = bodies[b];
                    if ((ra != null || rb != null) && ra != rb && Touching(a.bounds, b.bounds))
                    {
                        now.Add(new Collider[] { a, b });
                    }
                }
            }
            foreach (Collider[] pair in now)
            {
                if (IndexOf(s_contacts, pair) < 0)
                {
                    Notify(pair, "Enter");
                }
            }
            // No Stay messages are sent for pairs that remain in contact. Unity sends
            // OnCollisionStay and OnTriggerStay each step.
            foreach (Collider[] pair in s_contacts)
            {
                if (IndexOf(now, pair) < 0 && pair[0] && pair[1])
                {
                    Notify(pair, "Exit");
                }
            }
            s_contacts = now;
        }

        private static void Integrate(Rigidbody rb, float dt, List<Collider> colliders, Dictionary<Collider, Rigidbody> bodies)
        {
            Vector3 v = rb.velocity;
            if (rb.useGravity)
            {
                v += gravity * dt;
            }
            if (rb.drag > 0f)
            {
                v *= 1f / (1f + rb.drag * dt);
            }
            v = rb.Frozen(v, 0);
            Transform t = rb.transform;
            float before = Bottom(rb, colliders, bodies);
            t.position += v * dt;
            Vector3 w = rb.Frozen(rb.angularVelocity, 3);
            if (w.sqrMagnitude > 0f)
            {
                t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
            }
            // Only falling bodies are stopped, and only by the top face of static or kinematic
            // colliders; all other overlaps pass through. Unity resolves contacts in every
            // direction, including between moving bodies.
            if (v.y <= 0f)
            {
                float push = 0f;
                foreach (Collider own in colliders)
                {
                    if (bodies[own] != rb || own.isTrigger)
                    {
                        continue;
                    }
                    Bounds ob = own.bounds;
                    foreach (Collider c in colliders)
                    {
                        Rigidbody other = bodies[c];
                        if (c.isTrigger || other == rb || (other != null && !other.isKinematic))
                        {
                            continue;
                        }
                        Bounds cb = c.bounds;
                        float top = cb.max.y;
                        if (ob.min.x < cb.max.x && ob.max.x > cb.min.x && ob.min.z < cb.max.z && ob.max.z > cb.min.z
                            && ob.min.y < top && before + kContact >= top)
                        {
                            push = Math.Max(push, top - ob.min.y);
                        }
                    }
                }
                if (push > 0f)
                {
                    // Landing stops the body: friction ends any slide or spin.
                    t.position += new Vector3(0f, push, 0f);
                    v = Vector3.zero;
                    rb.angularVelocity = Vector3.zero;
                }
            }
            rb.velocity = v;
        }

        private static float Bottom(Rigidbody rb, List<Collider> colliders, Dictionary<Collider, Rigidbody> bodies)
        {
            float bottom = float.PositiveInfinity;
            foreach (Collider c in colliders)
            {
                if (bodies[c] == rb)
                {
                    bottom = Math.Min(bottom, c.bounds.min.y);
                }
            }
            return bottom;
        }

        private static bool Touching(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (amin[i] > bmax[i] + kContact || bmin[i] > amax[i] + kContact)
                {
                    return false;
                }
            }
            return true;
        }

        private static int IndexOf(List<Collider[]> list, Collider[] pair)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Collider[] p = list[i];
                if (((object)p[0] == pair[0] && (object)p[1] == pair[1]) || ((object)p[0] == pair[1] && (object)p[1] == pair[0]))
                {
                    return i;
                }
            }
            return -1;
        }

        private static void Notify(Collider[] pair, string phase)
        {
            bool trigger = pair[0].isTrigger || pair[1].isTrigger;
            for (int side = 0; side < 2; side++)
            {
                Collider self = pair[side], other = pair[1 - side];
                object arg = other;
                if (!trigger)
                {
                    Rigidbody ra = self.attachedRigidbody, rb = other.attachedRigidbody;
                    Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
                    Bounds sb = self.bounds, obb = other.bounds;
                    ContactPoint cp = new ContactPoint();
                    cp.point = (Vector3.Max(sb.min, obb.min) + Vector3.Min(sb.max, obb.max)) * 0.5f;
                    cp.normal = (sb.center - obb.center).normalized;
                    cp.thisCollider = self;
                    cp.otherCollider = other;
                    Collision col = new Collision();
                    col.collider = other;
                    col.rigidbody = rb;
                    col.relativeVelocity = vb - va;
                    col.contacts = new ContactPoint[] { cp };
                    arg = col;
                }
                string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
                GameObject go = self.gameObject;
                Rigidbody body = self.attachedRigidbody;
                SendTo(go, message, arg);
                if (body != null && body.gameObject != go)
                {
                    SendTo(body.gameObject, message, arg);
                }
            }
        }

        private static void SendTo(GameObject go, string message, object arg)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!c.m_destroyed && c.m_awoken && go.activeInHierarchy)
                {
                    Engine.Send(c, message, arg);
                }
            }
        }
        #endregion
    }
}
