// Stand-in for UnityEngine 2D physics (headless): box colliders with bounds, Physics2D point queries.
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        protected abstract Vector2 Size { get; }
        public Bounds bounds
        {
            get
            {
                var t = transform; var s = t.lossyScale;
                var size = Vector3.Scale(new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y)), Size);
                return new Bounds(t.position + Vector3.Scale(s, offset), size);
            }
        }
        public bool OverlapPoint(Vector2 point)
        {
            var b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        protected override Vector2 Size => size;
    }

    public static class Physics2D
    {
        // the enabled colliders on active scene objects whose bounds hold the point
        public static Collider2D[] OverlapPointAll(Vector2 point) => Engine.objects
            .Where(g => !g.destroyed && g.activeInHierarchy)
            .SelectMany(g => g.comps.OfType<Collider2D>()).Where(c => c.enabled && c.OverlapPoint(point)).ToArray();
    }
}
