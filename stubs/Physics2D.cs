// Stand-in for Unity's 2D physics, not Unity: bodies move under gravity and force, and colliders that begin to
// overlap get OnTriggerEnter2D or OnCollisionEnter2D. There is no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1f;
        public float mass = 1f;
        internal Vector2 Force;

        /// <summary>
        /// A force, applied during the next physics step.
        /// </summary>
        public void AddForce(Vector2 force) => Force += force;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider) => this.collider = collider;

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> Touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        internal static void Step(float dt)
        {
            var live = Engine.Live.Where(o => o.activeInHierarchy).ToList();
            foreach (var body in live.SelectMany(o => o.GetComponents<Rigidbody2D>()))
            {
                if (!body.isKinematic) body.velocity += (gravity * body.gravityScale + body.Force / body.mass) * dt;
                body.Force = Vector2.zero;
                body.transform.position += (Vector3)(body.velocity * dt);
            }
            var colliders = live.SelectMany(o => o.GetComponents<BoxCollider2D>()).ToList();
            var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            var begun = new List<(BoxCollider2D a, BoxCollider2D b)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    var bodyA = Body(pair.Item1);
                    // Pairs touching a kinematic body are handled like any other pair.
                    if (ReferenceEquals(bodyA, Body(pair.Item2)) || !Overlap(pair.Item1, pair.Item2)) continue;
                    touching.Add(pair);
                    if (!Touching.Contains(pair)) begun.Add(pair);
                }
            }
            Touching = touching;
            foreach (var (a, b) in begun)
            {
                if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.Message(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.Message(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    // Collision messages go out whether bodies are dynamic or kinematic, unlike
                    // Unity, where by default a kinematic body gets no collision messages from
                    // static colliders or from other kinematic bodies.
                    Engine.Message(a.gameObject, "OnCollisionEnter2D", new Collision2D(b));
                    Engine.Message(b.gameObject, "OnCollisionEnter2D", new Collision2D(a));
                }
            }
        }

        private static Rigidbody2D Body(Component c)
        {
            for (var t = c.transform; t != null; t = t.parent)
            {
                var body = t.gameObject.GetComponent<Rigidbody2D>();
                if (body != null) return body;
            }
            return null;
        }

        private static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            // Boxes are compared as axis-aligned, ignoring rotation, unlike Unity's BoxCollider2D,
            // which turns with its transform.
            Vector2 sa = a.transform.LossyScale, sb = b.transform.LossyScale;
            Vector2 ca = a.transform.position, cb = b.transform.position;
            return Mathf.Abs(ca.x + a.offset.x * sa.x - cb.x - b.offset.x * sb.x) * 2 < Mathf.Abs(a.size.x * sa.x) + Mathf.Abs(b.size.x * sb.x)
                && Mathf.Abs(ca.y + a.offset.y * sa.y - cb.y - b.offset.y * sb.y) * 2 < Mathf.Abs(a.size.y * sa.y) + Mathf.Abs(b.size.y * sb.y);
        }
    }
}
