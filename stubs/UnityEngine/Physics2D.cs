// Stand-in for the Unity engine (UnityEngine): 2D colliders and ray casts, kept as data.
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// Every collider counts as a circle of half its larger lossy scale, so box and polygon
        /// colliders are hit as circles, unlike Unity, which tests their real shapes.
        /// </summary>
        internal virtual float Radius => 0.5f * Mathf.Max(transform.lossyScale.x, transform.lossyScale.y);
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius => radius * Mathf.Max(transform.lossyScale.x, transform.lossyScale.y);
    }
    public class BoxCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider == null ? null : collider.gameObject;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>The nearest enabled collider (as a circle) on the ray within the distance, on the layers of the mask.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = default;
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 to = (Vector2)c.transform.position - origin;
                float along = Vector2.Dot(to, dir), r = c.Radius;
                float off2 = to.sqrMagnitude - along * along;
                if (off2 > r * r) continue;
                float t = along - Mathf.Sqrt(r * r - off2);
                if (t < 0) { if (to.sqrMagnitude > r * r) continue; t = 0; }
                if (t > distance || best.collider != null && t >= best.distance) continue;
                best = new RaycastHit2D { collider = c, distance = t, point = origin + dir * t };
            }
            return best;
        }
    }
}
