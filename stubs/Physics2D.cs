// Stand-in for the Unity engine: 2D colliders, in world space without rotation or scale.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Component
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 centre => (Vector2)transform.position + offset;

        internal abstract bool Touches(Vector2 point, float radius);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Touches(Vector2 point, float distance)
        {
            Vector2 d = point - centre;
            return MathF.Sqrt(d.x * d.x + d.y * d.y) < radius + distance;
        }
    }

    /// <summary>
    /// The engine tests only circles against other colliders, so an object whose only collider is a
    /// polygon never gets trigger messages; Unity reports polygon triggers too.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
        private Vector2[][] paths = new Vector2[0][];

        public int pathCount
        {
            get => paths.Length;
            set => Array.Resize(ref paths, value);
        }

        public void SetPath(int index, Vector2[] points)
        {
            paths[index] = points;
        }

        // A point touches a path when it lies inside it (even-odd) or within the distance of an edge.
        internal override bool Touches(Vector2 point, float distance)
        {
            foreach (Vector2[] path in paths)
            {
                bool inside = false;
                for (int i = 0, j = (path?.Length ?? 0) - 1; i < (path?.Length ?? 0); j = i++)
                {
                    Vector2 p = centre + path[i], q = centre + path[j];
                    if (Vector2.SegmentDistance(point, p, q) < distance)
                    {
                        return true;
                    }
                    if ((p.y > point.y) != (q.y > point.y) && point.x < (q.x - p.x) * (point.y - p.y) / (q.y - p.y) + p.x)
                    {
                        inside = !inside;
                    }
                }
                if (inside)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
