// Part of the stand-in for the Unity engine: Physics with simple shapes (sphere, box, capsule): ray and line
// casts, the layer collision matrix, and the fixed-step trigger/collision messages (Simulate).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static readonly bool[,] s_Ignore = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                Debug.LogError("IgnoreLayerCollision: layer numbers must be between 0 and 31");
                return;
            }
            s_Ignore[layer1, layer2] = ignore;
            s_Ignore[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) return false;
            return s_Ignore[layer1, layer2];
        }

        /// <summary>The layers that collide with the given one.</summary>
        internal static int CollidingMask(int layer)
        {
            int mask = 0;
            for (int i = 0; i < 32; i++) if (layer < 0 || layer > 31 || !s_Ignore[layer, i]) mask |= 1 << i;
            return mask;
        }

        // ---- queries ----

        static List<Collider> LiveColliders()
        {
            List<Collider> list = Registry<Collider>.Live();
            list.RemoveAll(c => !c.enabled);
            return list;
        }

        internal static bool RayShape(Collider c, PhysicsShape shape, Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            float dist;
            if (!shape.Ray(origin, direction.normalized, maxDistance, out dist)) return false;
            hit.m_Point = origin + direction.normalized * dist;
            hit.m_Normal = shape.Normal(hit.m_Point);
            hit.m_Distance = dist;
            hit.m_Collider = c;
            return true;
        }

        static bool Under(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, Transform ignoreTree, bool hitTriggers, bool all)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1E-12f) return hits;
            direction = direction.normalized;
            RaycastHit best = default(RaycastHit);
            bool found = false;
            // The layer test comes before the (dearer) test that the object is in the scene and active.
            foreach (Collider c in Registry<Collider>.All())
            {
                GameObject go = c.gameObject;
                if (go == null || !c.enabled || (!hitTriggers && c.isTrigger)) continue;
                int layer = go.layer;
                if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0) continue;
                if (!go.IsLive || (ignoreTree != null && Under(c.transform, ignoreTree))) continue;
                RaycastHit h;
                if (!RayShape(c, c.Shape(), origin, direction, maxDistance, out h)) continue;
                if (all) hits.Add(h);
                else if (!found || h.m_Distance < best.m_Distance) { best = h; found = true; }
            }
            if (!all && found) hits.Add(best);
            return hits;
        }

        /// <summary>A cast that skips the colliders of one object and its children, and triggers unless asked.</summary>
        internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, Transform ignoreTree, bool hitTriggers)
        {
            var hits = Cast(origin, direction, maxDistance, layerMask, ignoreTree, hitTriggers, false);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, layerMask, null, true);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit h;
            return Raycast(origin, direction, out h, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Cast(origin, direction, maxDistance, DefaultRaycastLayers, null, true, true).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Linecast(start, end, out hitInfo, DefaultRaycastLayers);
        }


        /// <summary>The solid colliders the collider overlaps and may collide with (its own object and children aside).</summary>
        internal static HashSet<Collider> SolidOverlaps(Collider self)
        {
            var result = new HashSet<Collider>();
            PhysicsShape shape = self.Shape();
            Bounds b = shape.Bounds();
            int layer = self.gameObject.layer;
            Transform own = self.transform;
            foreach (Collider c in LiveColliders())
            {
                if (c == self || c.isTrigger) continue;
                if (GetIgnoreLayerCollision(layer, c.gameObject.layer)) continue;
                if (Under(c.transform, own)) continue;
                PhysicsShape other = c.Shape();
                if (!b.Intersects(other.Bounds())) continue;
                if (PhysicsShape.Overlap(shape, other)) result.Add(c);
            }
            return result;
        }

        /// <summary>True when the collider now overlaps a solid collider that it did not overlap before.</summary>
        internal static bool RunsInto(Collider self, HashSet<Collider> before)
        {
            foreach (Collider c in SolidOverlaps(self)) if (!before.Contains(c)) return true;
            return false;
        }

        // ---- the fixed step ----

        struct Pair : IEquatable<Pair>
        {
            public Collider A, B;
            public Pair(Collider a, Collider b)
            {
                if (RuntimeHelpers.GetHashCode(a) <= RuntimeHelpers.GetHashCode(b)) { A = a; B = b; } else { A = b; B = a; }
            }
            public bool Equals(Pair o) { return ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B); }
            public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(A) * 31 + RuntimeHelpers.GetHashCode(B); }
        }

        // touching pairs of the last step -> whether the pair is a trigger pair
        static Dictionary<Pair, bool> s_Touching = new Dictionary<Pair, bool>();

        /// <summary>
        /// Called by the player loop after each FixedUpdate pass: moves non-kinematic rigidbodies one step,
        /// then finds overlapping collider pairs and sends OnTriggerEnter/Stay/Exit(Collider) and
        /// OnCollisionEnter(Collision) to both objects, as Unity does: a trigger pair needs a trigger and a
        /// Rigidbody or CharacterController on either side; a collision pair needs two solid colliders and a
        /// non-kinematic Rigidbody; pairs on ignored layers, on one object or on one body are skipped.
        /// Unity 4 sends no exit when a side is disabled, deactivated or destroyed; neither does this.
        /// </summary>
        internal static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody rb in Registry<Rigidbody>.Live()) rb.Step(dt);

            List<Collider> cols = LiveColliders();
            int n = cols.Count;
            var bodies = new Rigidbody[n];
            var moving = new bool[n]; // with a Rigidbody or a CharacterController: only pairs with one of these report
            var shapes = new PhysicsShape?[n];
            var bounds = new Bounds[n];
            for (int i = 0; i < n; i++)
            {
                bodies[i] = cols[i].attachedRigidbody;
                moving[i] = bodies[i] != null || cols[i] is CharacterController;
            }

            var now = new Dictionary<Pair, bool>();
            var events = new List<KeyValuePair<Pair, int>>(); // 0 enter, 1 stay, 2 collision enter
            for (int i = 0; i < n; i++)
            {
                if (!moving[i]) continue;
                Collider a = cols[i];
                GameObject ga = a.gameObject;
                for (int j = 0; j < n; j++)
                {
                    if (j == i || (moving[j] && j < i)) continue;
                    Collider b = cols[j];
                    GameObject gb = b.gameObject;
                    if (ga == gb) continue;
                    if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (GetIgnoreLayerCollision(ga.layer, gb.layer)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger)
                    {
                        bool dynA = bodies[i] != null && !bodies[i].isKinematic, dynB = bodies[j] != null && !bodies[j].isKinematic;
                        if (!dynA && !dynB) continue;
                    }
                    if (shapes[i] == null) { shapes[i] = a.Shape(); bounds[i] = shapes[i].Value.Bounds(); }
                    if (shapes[j] == null) { shapes[j] = b.Shape(); bounds[j] = shapes[j].Value.Bounds(); }
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    if (!PhysicsShape.Overlap(shapes[i].Value, shapes[j].Value)) continue;
                    Pair p = new Pair(a, b);
                    now[p] = trigger;
                    bool was = s_Touching.ContainsKey(p);
                    // Solid pairs only ever get OnCollisionEnter here: no OnCollisionStay or
                    // OnCollisionExit is sent, unlike Unity, which sends both.
                    if (trigger) events.Add(new KeyValuePair<Pair, int>(p, was ? 1 : 0));
                    else if (!was) events.Add(new KeyValuePair<Pair, int>(p, 2));
                }
            }

            var exits = new List<Pair>();
            foreach (var kv in s_Touching)
            {
                if (!kv.Value || now.ContainsKey(kv.Key)) continue;
                if (kv.Key.A != null && kv.Key.B != null && kv.Key.A.IsLive && kv.Key.B.IsLive) exits.Add(kv.Key);
            }
            s_Touching = now;

            foreach (var e in events)
            {
                Collider a = e.Key.A, b = e.Key.B;
                switch (e.Value)
                {
                    case 0: Both(a, b, "OnTriggerEnter"); break;
                    case 1: Both(a, b, "OnTriggerStay"); break;
                    case 2:
                        if (!a.IsLive || !b.IsLive) break;
                        Send(a, "OnCollisionEnter", new Collision(b));
                        if (b.IsLive && a.IsLive) Send(b, "OnCollisionEnter", new Collision(a));
                        break;
                }
            }
            foreach (Pair p in exits) Both(p.A, p.B, "OnTriggerExit");
        }

        static void Both(Collider a, Collider b, string message)
        {
            if (!a.IsLive || !b.IsLive) return;
            Send(a, message, b);
            if (!a.IsLive || !b.IsLive) return;
            Send(b, message, a);
        }

        // To the collider's object, and to its Rigidbody's object when that is another one.
        static void Send(Collider self, string message, object arg)
        {
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>A collider's shape in world space: sphere, oriented box or capsule (segment with radius).</summary>
    internal struct PhysicsShape
    {
        public enum Kind { Sphere, Box, Capsule }

        public Kind kind;
        public Vector3 center;      // sphere, box
        public Quaternion rotation; // box
        public Vector3 half;        // box half extents
        public Vector3 a, b;        // capsule segment
        public float radius;        // sphere, capsule

        public static PhysicsShape Sphere(Vector3 c, float r) { return new PhysicsShape { kind = Kind.Sphere, center = c, radius = r, a = c, b = c }; }
        public static PhysicsShape Box(Vector3 c, Quaternion rot, Vector3 half) { return new PhysicsShape { kind = Kind.Box, center = c, rotation = rot, half = half }; }
        public static PhysicsShape Capsule(Vector3 a, Vector3 b, float r)
        {
            return new PhysicsShape { kind = Kind.Capsule, a = a, b = b, radius = r, center = (a + b) * 0.5f };
        }

        public Bounds Bounds()
        {
            switch (kind)
            {
                case Kind.Box:
                    {
                        Vector3 ax = rotation * Vector3.right, ay = rotation * Vector3.up, az = rotation * Vector3.forward;
                        Vector3 e = new Vector3(
                            Math.Abs(ax.x) * half.x + Math.Abs(ay.x) * half.y + Math.Abs(az.x) * half.z,
                            Math.Abs(ax.y) * half.x + Math.Abs(ay.y) * half.y + Math.Abs(az.y) * half.z,
                            Math.Abs(ax.z) * half.x + Math.Abs(ay.z) * half.y + Math.Abs(az.z) * half.z);
                        return new Bounds(center, e * 2f);
                    }
                case Kind.Capsule:
                    {
                        Bounds bb = new Bounds(a, Vector3.zero);
                        bb.Encapsulate(b);
                        bb.Expand(radius * 2f);
                        return bb;
                    }
                default:
                    return new Bounds(center, Vector3.one * (radius * 2f));
            }
        }

        static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < 1E-12f) return a;
            float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
            return a + ab * t;
        }

        /// <summary>Signed distance from p to the surface (negative inside).</summary>
        public float Distance(Vector3 p)
        {
            switch (kind)
            {
                case Kind.Box:
                    {
                        Vector3 l = Quaternion.Inverse(rotation) * (p - center);
                        Vector3 q = new Vector3(Math.Abs(l.x) - half.x, Math.Abs(l.y) - half.y, Math.Abs(l.z) - half.z);
                        Vector3 outside = new Vector3(Math.Max(q.x, 0f), Math.Max(q.y, 0f), Math.Max(q.z, 0f));
                        return outside.magnitude + Math.Min(Math.Max(q.x, Math.Max(q.y, q.z)), 0f);
                    }
                case Kind.Capsule:
                    return (p - ClosestOnSegment(p, a, b)).magnitude - radius;
                default:
                    return (p - center).magnitude - radius;
            }
        }

        public Vector3 Normal(Vector3 p)
        {
            const float h = 1E-03f;
            // The normal is estimated from differences of the signed distance 0.001 apart on each
            // axis, so it only approximates the exact surface normal Unity reports for these
            // primitives.
            Vector3 n = new Vector3(
                Distance(p + new Vector3(h, 0f, 0f)) - Distance(p - new Vector3(h, 0f, 0f)),
                Distance(p + new Vector3(0f, h, 0f)) - Distance(p - new Vector3(0f, h, 0f)),
                Distance(p + new Vector3(0f, 0f, h)) - Distance(p - new Vector3(0f, 0f, h)));
            return n.normalized;
        }

        /// <summary>Sphere tracing along a normalized direction; a ray starting inside hits nothing (as in Unity).</summary>
        public bool Ray(Vector3 origin, Vector3 dir, float maxDistance, out float distance)
        {
            distance = 0f;
            if (kind == Kind.Sphere)
            {
                Vector3 oc = origin - center;
                float bq = Vector3.Dot(oc, dir), c = oc.sqrMagnitude - radius * radius;
                if (c <= 0f) return false;
                float disc = bq * bq - c;
                if (disc < 0f) return false;
                float t = -bq - (float)Math.Sqrt(disc);
                if (t < 0f || t > maxDistance) return false;
                distance = t;
                return true;
            }
            if (kind == Kind.Box)
            {
                Quaternion inv = Quaternion.Inverse(rotation);
                Vector3 lo = inv * (origin - center), ld = inv * dir;
                if (Math.Abs(lo.x) <= half.x && Math.Abs(lo.y) <= half.y && Math.Abs(lo.z) <= half.z) return false;
                Bounds lb = new Bounds(Vector3.zero, half * 2f);
                Ray r = new Ray(lo, ld);
                float t;
                if (!lb.IntersectRay(r, out t) || t > maxDistance) return false;
                distance = t;
                return true;
            }
            // Capsules are sphere-traced for at most 200 steps, stopping once within 1E-4 of the
            // surface, so the hit distance is approximate, where Unity solves the capsule
            // intersection exactly.
            float d0 = Distance(origin);
            if (d0 <= 0f) return false;
            float tt = 0f;
            for (int i = 0; i < 200 && tt <= maxDistance; i++)
            {
                float d = Distance(origin + dir * tt);
                if (d < 1E-04f) { distance = tt; return true; }
                tt += d;
            }
            return false;
        }

        public static bool Overlap(PhysicsShape s, PhysicsShape o)
        {
            if (s.kind == Kind.Sphere) return o.Distance(s.center) <= s.radius;
            if (o.kind == Kind.Sphere) return s.Distance(o.center) <= o.radius;
            if (s.kind == Kind.Capsule) return SegmentMin(o, s.a, s.b) <= s.radius;
            if (o.kind == Kind.Capsule) return SegmentMin(s, o.a, o.b) <= o.radius;
            return BoxBox(s, o);
        }

        // The least signed distance from a shape to the points of a segment (a convex function of the
        // segment parameter, so a ternary search finds it).
        static float SegmentMin(PhysicsShape shape, Vector3 a, Vector3 b)
        {
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (shape.Distance(a + (b - a) * m1) <= shape.Distance(a + (b - a) * m2)) hi = m2; else lo = m1;
            }
            return shape.Distance(a + (b - a) * ((lo + hi) * 0.5f));
        }

        // Separating axis test for two oriented boxes.
        static bool BoxBox(PhysicsShape p, PhysicsShape q)
        {
            Vector3[] ap = { p.rotation * Vector3.right, p.rotation * Vector3.up, p.rotation * Vector3.forward };
            Vector3[] aq = { q.rotation * Vector3.right, q.rotation * Vector3.up, q.rotation * Vector3.forward };
            Vector3 d = q.center - p.center;
            var axes = new List<Vector3>(15);
            axes.AddRange(ap);
            axes.AddRange(aq);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Vector3 c = Vector3.Cross(ap[i], aq[j]);
                    if (c.sqrMagnitude > 1E-08f) axes.Add(c.normalized);
                }
            foreach (Vector3 axis in axes)
            {
                float rp = Math.Abs(Vector3.Dot(ap[0], axis)) * p.half.x + Math.Abs(Vector3.Dot(ap[1], axis)) * p.half.y + Math.Abs(Vector3.Dot(ap[2], axis)) * p.half.z;
                float rq = Math.Abs(Vector3.Dot(aq[0], axis)) * q.half.x + Math.Abs(Vector3.Dot(aq[1], axis)) * q.half.y + Math.Abs(Vector3.Dot(aq[2], axis)) * q.half.z;
                if (Math.Abs(Vector3.Dot(d, axis)) > rp + rq) return false;
            }
            return true;
        }
    }
}
