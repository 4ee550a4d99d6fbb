// Stand-in for Unity's 2D physics queries (Collider2D, BoxCollider2D, Physics2D, Bounds): point and
// box tests against collider shapes under their transforms, in memory; no bodies, no simulation.
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents { get { return size * 0.5f; } }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // Local-space half size of the shape; none for the base class.
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }

        /// <summary>World axis-aligned box around the shape, flat in z at the transform's depth.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 h = HalfSize;
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 4; i++)
                {
                    Vector3 p = transform.TransformPoint(new Vector3(offset.x + (i < 2 ? -h.x : h.x), offset.y + (i % 2 == 0 ? -h.y : h.y), 0));
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), 0);
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), 0);
                }
                Vector3 c = (min + max) * 0.5f;
                c.z = transform.position.z;
                return new Bounds(c, max - min);
            }
        }

        /// <summary>True if the enabled collider's shape (rotation and scale included) holds the point.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            Vector3 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            Vector2 h = HalfSize;
            return Mathf.Abs(p.x - offset.x) <= h.x && Mathf.Abs(p.y - offset.y) <= h.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 m_size;
        bool m_sized;

        // As in Unity, a box added beside a SpriteRenderer takes the sprite's size (here on first
        // read), else 1x1.
        public Vector2 size
        {
            get
            {
                if (!m_sized)
                {
                    SpriteRenderer sr = GetComponent<SpriteRenderer>();
                    m_size = sr && sr.sprite ? (Vector2)sr.sprite.bounds.size : Vector2.one;
                    m_sized = true;
                }
                return m_size;
            }
            set { m_size = value; m_sized = true; }
        }

        internal override Vector2 HalfSize { get { return size * 0.5f; } }
    }

    public static class Physics2D
    {
        /// <summary>Enabled colliders on active objects that hold the point, by increasing z.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).ToArray();
        }
    }
}
