// Part of the stand-in for the Unity engine: Collider, SphereCollider, BoxCollider, CapsuleCollider,
// CharacterController, Rigidbody and Collision, as simple shapes the Physics stand-in tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;

        internal Collider() { Registry<Collider>.Add(this); }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger;

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>The world-space axis-aligned box around the shape.</summary>
        public Bounds bounds { get { return Shape().Bounds(); } }

        internal bool IsLive { get { return m_Enabled && this != null && gameObject.IsLive; } }

        internal virtual PhysicsShape Shape() { return PhysicsShape.Sphere(transform.position, 0f); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!IsLive) return false;
            return Physics.RayShape(this, Shape(), ray.origin, ray.direction, maxDistance, out hitInfo);
        }

        // The world scale of the transform (product of local scales up the hierarchy).
        internal Vector3 WorldScale()
        {
            Vector3 s = Vector3.one;
            for (Transform t = transform; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }

        internal static float MaxOf(Vector3 v) { return Math.Max(v.x, Math.Max(v.y, v.z)); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override PhysicsShape Shape()
        {
            Transform t = transform;
            Vector3 c = t.position + t.rotation * Vector3.Scale(center, WorldScale());
            return PhysicsShape.Sphere(c, radius * MaxOf(WorldScale()));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override PhysicsShape Shape()
        {
            Transform t = transform;
            Vector3 scale = WorldScale();
            Vector3 c = t.position + t.rotation * Vector3.Scale(center, scale);
            Vector3 half = Vector3.Scale(size, scale) * 0.5f;
            return PhysicsShape.Box(c, t.rotation, new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>The capsule's axis: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction = 1;

        internal override PhysicsShape Shape()
        {
            return CapsuleShape(transform, WorldScale(), center, radius, height, direction);
        }

        internal static PhysicsShape CapsuleShape(Transform t, Vector3 scale, Vector3 center, float radius, float height, int direction)
        {
            Vector3 c = t.position + t.rotation * Vector3.Scale(center, scale);
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float axisScale = scale[direction < 0 || direction > 2 ? 1 : direction];
            float radScale = direction == 0 ? Math.Max(scale.y, scale.z) : direction == 2 ? Math.Max(scale.x, scale.y) : Math.Max(scale.x, scale.z);
            float r = radius * radScale;
            float half = Math.Max(0f, height * axisScale * 0.5f - r);
            Vector3 a = t.rotation * axis * half;
            return PhysicsShape.Capsule(c - a, c + a, r);
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        bool m_Grounded;
        CollisionFlags m_Flags;

        public bool isGrounded { get { return m_Grounded; } }

        internal override PhysicsShape Shape()
        {
            return CapsuleCollider.CapsuleShape(transform, WorldScale(), center, radius, height, 1);
        }

        /// <summary>
        /// Moves by motion. Sideways (and upward) motion is undone when it would run into a solid
        /// (non-trigger) collider on a colliding layer that it was not already touching. Downward motion
        /// lands on the solid collider below; where nothing solid is below (the level's floor art is not
        /// here), the floor is the height the controller stands at, so it counts as grounded.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Transform t = transform;
            Vector3 start = t.position;
            m_Flags = CollisionFlags.None;

            HashSet<Collider> before = motion.x != 0f || motion.z != 0f || motion.y > 0f ? Physics.SolidOverlaps(this) : null;
            Vector3 side = new Vector3(motion.x, 0f, motion.z);
            if (side.sqrMagnitude > 0f)
            {
                t.position = start + side;
                if (Physics.RunsInto(this, before))
                {
                    t.position = start;
                    m_Flags |= CollisionFlags.Sides;
                }
            }

            Vector3 pos = t.position;
            if (motion.y > 0f)
            {
                t.position = pos + new Vector3(0f, motion.y, 0f);
                if (Physics.RunsInto(this, before)) { t.position = pos; m_Flags |= CollisionFlags.Above; }
                m_Grounded = false;
            }
            else if (motion.y < 0f)
            {
                float bottom = Shape().Bounds().min.y;
                RaycastHit hit;
                if (Physics.Raycast(new Vector3(pos.x, bottom + 0.05f, pos.z), Vector3.down, out hit, 1000f,
                    Physics.CollidingMask(gameObject.layer), transform, false))
                {
                    if (bottom + motion.y <= hit.point.y + 0.01f)
                    {
                        t.position = new Vector3(pos.x, pos.y + (hit.point.y - bottom), pos.z);
                        m_Flags |= CollisionFlags.Below;
                        m_Grounded = true;
                    }
                    else
                    {
                        t.position = pos + new Vector3(0f, motion.y, 0f);
                        m_Grounded = false;
                    }
                }
                else
                {
                    m_Flags |= CollisionFlags.Below;
                    m_Grounded = true;
                }
            }

            return m_Flags;
        }
    }

    public class Rigidbody : Component
    {
        public Rigidbody() { Registry<Rigidbody>.Add(this); }

        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        [NonSerialized] ActivationWatch m_Watch;
        [NonSerialized] float m_Floor;
        [NonSerialized] Vector3 m_LeftAt;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (dt / m); break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / m; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        /// <summary>One fixed step: gravity, frozen axes, then the move; a body lands on the solid
        /// collider below it or, with none below (no level art here), at the height it was put at (when its
        /// object became active, or when something else last moved it).</summary>
        internal void Step(float dt)
        {
            if (isKinematic || this == null || !gameObject.activeInHierarchy) return;
            Transform t = transform;
            Vector3 pos = t.position;
            if (m_Watch.Activated(gameObject) || (pos - m_LeftAt).sqrMagnitude > 1E-08f) m_Floor = pos.y;
            if (useGravity) velocity += Physics.gravity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
            if (velocity.sqrMagnitude == 0f) { m_LeftAt = pos; return; }
            Vector3 next = pos + velocity * dt;
            if (velocity.y < 0f)
            {
                // lands when the bottom of its collider (or its pivot, with none) reaches the floor
                Collider own = GetComponent<Collider>();
                float bottom = own != null && own.enabled ? own.Shape().Bounds().min.y - pos.y : 0f;
                float floor = m_Floor;
                RaycastHit hit;
                if (Physics.Raycast(new Vector3(pos.x, pos.y + bottom + 0.01f, pos.z), Vector3.down, out hit, 1000f,
                    Physics.CollidingMask(gameObject.layer), transform, false))
                    floor = hit.point.y - bottom;
                if (next.y < floor) { next.y = floor; velocity.y = 0f; }
            }
            t.position = next;
            m_LeftAt = t.position;
        }
    }

    /// <summary>What OnCollisionEnter is told: the other collider.</summary>
    public class Collision
    {
        internal Collision(Collider other) { collider = other; }

        public Collider collider { get; private set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }
}
