// Stand-in for Unity's 2D physics: box/capsule/circle colliders as axis-aligned shapes on layers, triggers,
// Physics2D.Raycast (nearest hit), OverlapCircleAll and OverlapBoxAll; Rigidbody2D Dynamic bodies get gravity,
// AddForce and velocity and land on colliders that have no Rigidbody2D; OnTriggerStay2D for overlapping trigger pairs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        protected abstract Vector2 LocalSize { get; }
        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb && rb) return rb;
                return null;
            }
        }
        /// <summary>
        /// Every shape becomes a world-axis box around the transformed offset and rotation is
        /// ignored, so circles and capsules act as boxes here, unlike Unity, which keeps round
        /// shapes and rotation.
        /// </summary>
        internal (Vector2 min, Vector2 max) Bounds
        {
            get
            {
                Vector2 c = transform.TransformPoint(offset);
                Vector3 s = transform.lossyScale;
                Vector2 half = new Vector2(Math.Abs(LocalSize.x * s.x), Math.Abs(LocalSize.y * s.y)) / 2;
                return (c - half, c + half);
            }
        }
    }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; protected override Vector2 LocalSize => size; }
    public class CapsuleCollider2D : Collider2D { public Vector2 size = Vector2.one; protected override Vector2 LocalSize => size; }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; protected override Vector2 LocalSize => Vector2.one * radius * 2; }

    public class HingeJoint2D : Behaviour
    {
        public Vector2 anchor;
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;
        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;
        Vector2 force;
        public void AddForce(Vector2 force) => this.force += force;
        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) { force = Vector2.zero; return; }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                // Added force is scaled by a fixed 0.02 whatever dt is, unlike Unity, which
                // applies it over the physics timestep.
                velocity += force / mass * 0.02f + Physics2D.gravity * gravityScale * dt;
            }
            force = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static List<Collider2D> Colliders(int layerMask) =>
            EngineHost.FindAll<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            Vector2 d = direction.normalized;
            foreach (var c in Colliders(layerMask))
            {
                var (min, max) = c.Bounds;
                float t0 = 0, t1 = distance;
                Vector2 n = -d;
                bool hit = true;
                for (int axis = 0; axis < 2 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, v = axis == 0 ? d.x : d.y;
                    float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                    if (Math.Abs(v) < 1e-8f) { hit = o >= lo && o <= hi; continue; }
                    float a = (lo - o) / v, b = (hi - o) / v;
                    if (a > b) (a, b) = (b, a);
                    if (a > t0) { t0 = a; n = axis == 0 ? new Vector2(-Math.Sign(v), 0) : new Vector2(0, -Math.Sign(v)); }
                    t1 = Math.Min(t1, b);
                    hit = t0 <= t1;
                }
                if (hit && t0 < bestT)
                {
                    bestT = t0;
                    best = new RaycastHit2D { collider = c, point = origin + d * t0, distance = t0, normal = n };
                }
            }
            return best;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -5) =>
            Colliders(layerMask).Where(c =>
            {
                var (min, max) = c.Bounds;
                var near = new Vector2(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y));
                return (near - point).magnitude <= radius;
            }).ToArray();

        /// <summary>
        /// The angle argument is ignored and the query box stays axis-aligned, unlike Unity, which
        /// rotates it.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = -5) =>
            Colliders(layerMask).Where(c => Overlaps(c.Bounds, (point - size / 2, point + size / 2))).ToArray();

        static bool Overlaps((Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b) =>
            a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;

        // one physics step: bodies move and land on static colliders, then trigger messages
        internal static void Simulate(float dt)
        {
            var all = EngineHost.FindAll<Collider2D>().Where(c => c.enabled).Select(c => (c, rb: c.attachedRigidbody)).ToList();
            var solid = all.Where(x => !x.c.isTrigger && x.rb == null).Select(x => x.c).ToList();
            var bodies = all.Where(x => !x.c.isTrigger && x.rb != null).ToLookup(x => x.rb, x => x.c);
            foreach (var rb in EngineHost.FindAll<Rigidbody2D>())
            {
                rb.Step(dt);
                if (rb.bodyType != RigidbodyType2D.Dynamic) continue;
                foreach (var own in bodies[rb])
                    foreach (var s in solid)
                    {
                        var (a0, a1) = own.Bounds;
                        var (b0, b1) = s.Bounds;
                        // Only colliders with no Rigidbody2D push a body out, along the axis of
                        // least overlap; bodies never push each other, unlike Unity.
                        if (!(a0.x < b1.x && a1.x > b0.x && a0.y < b1.y && a1.y > b0.y)) continue;
                        float up = b1.y - a0.y, down = a1.y - b0.y, right = b1.x - a0.x, left = a1.x - b0.x;
                        float m = Math.Min(Math.Min(up, down), Math.Min(right, left));
                        Vector3 p = rb.transform.position;
                        if (m == up) { p.y += up; if (rb.velocity.y < 0) rb.velocity.y = 0; }
                        else if (m == down) { p.y -= down; if (rb.velocity.y > 0) rb.velocity.y = 0; }
                        else if (m == right) { p.x += right; if (rb.velocity.x < 0) rb.velocity.x = 0; }
                        else { p.x -= left; if (rb.velocity.x > 0) rb.velocity.x = 0; }
                        rb.transform.position = p;
                    }
            }
            foreach (var t in all.Where(x => x.c.isTrigger))
                foreach (var o in all)
                    if (o.c != t.c && (t.rb != null || o.rb != null) && Overlaps(t.c.Bounds, o.c.Bounds))
                    {
                        // Only OnTriggerStay2D is sent, to both sides each step; Unity also sends
                        // OnTriggerEnter2D, OnTriggerExit2D and collision messages.
                        foreach (var b in t.c.gameObject.components.OfType<MonoBehaviour>().ToList()) EngineHost.Send(b, "OnTriggerStay2D", o.c);
                        foreach (var b in o.c.gameObject.components.OfType<MonoBehaviour>().ToList()) EngineHost.Send(b, "OnTriggerStay2D", t.c);
                    }
        }
    }
}
