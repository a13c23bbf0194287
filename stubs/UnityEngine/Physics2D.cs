// Stand-in for Unity's engine: 2D physics. Rigidbodies move by their velocity and box colliders send
// trigger messages; there are no collisions, rotation or scale.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        internal Vector2 Center => transform.position;
        internal virtual Vector2 Size => Vector2.zero;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override Vector2 Size => size;
    }

    internal static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static bool Live(Collider2D c) => !c.destroyed && c.enabled && !c.gameObject.destroyed && !c.gameObject.isPrefab && c.gameObject.activeInHierarchy;

        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy).ToArray())
            {
                if (go.GetComponent<Rigidbody2D>() is Rigidbody2D body)
                {
                    // Velocity is applied as it stands, with no gravity or drag, whereas a Unity
                    // Rigidbody2D falls under its default gravityScale of 1.
                    go.transform.position += (Vector3)(body.velocity * dt);
                }
            }
            Collider2D[] colliders = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider2D>()).Where(Live).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // A pair counts only if one of the two objects has its own Rigidbody2D,
                    // whereas Unity also attaches a collider to a Rigidbody2D on a parent.
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && Overlap(a, b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p)).ToArray())
            {
                Tell(a, b, "OnTriggerExit2D");
            }
            foreach ((Collider2D a, Collider2D b) in now.ToArray())
            {
                Tell(a, b, touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        // Pairs whose objects are gone are dropped without messages (after a scene load).
        internal static void Forget() => touching.RemoveWhere(p => p.Item1.gameObject.destroyed || p.Item2.gameObject.destroyed);

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 d = a.Center - b.Center, s = a.Size + b.Size;
            return Mathf.Abs(d.x) * 2 < s.x && Mathf.Abs(d.y) * 2 < s.y;
        }

        static void Tell(Collider2D a, Collider2D b, string message)
        {
            Send(a.gameObject, message, b);
            Send(b.gameObject, message, a);
        }

        static void Send(GameObject go, string message, Collider2D other)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
            {
                Engine.Send(m, message, other);
            }
        }
    }
}
