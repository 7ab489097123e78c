// Stand-in for the Unity engine's 2D physics (UnityEngine: Collider2D, BoxCollider2D, Physics2D, RaycastHit2D), axis-aligned boxes only, written for this project's calls only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        private static readonly List<Collider2D> _enabled = new List<Collider2D>();

        [SerializeField] private bool _isTrigger;
        [SerializeField] private Vector2 _offset;

        public bool isTrigger { get { return _isTrigger; } set { _isTrigger = value; } }
        public Vector2 offset { get { return _offset; } set { _offset = value; } }

        /// <summary>The world box.</summary>
        public abstract Bounds bounds { get; }

        private void OnEnable() { _enabled.Remove(this); _enabled.Add(this); }

        private void OnDisable() { _enabled.Remove(this); }

        internal bool Live { get { return this != null && enabled && gameObject.activeInHierarchy; } }

        internal static List<Collider2D> AllLive()
        {
            _enabled.RemoveAll(c => c == null);
            return _enabled.FindAll(c => c.Live);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 _size = new Vector2(1f, 1f);

        public Vector2 size { get { return _size; } set { _size = value; } }

        /// <summary>Centre at the position plus offset; size times the absolute world scale (local scales up the parents).</summary>
        public override Bounds bounds
        {
            get
            {
                float scaleX = 1f, scaleY = 1f;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    scaleX *= t.localScale.x;
                    scaleY *= t.localScale.y;
                }
                Vector3 p = transform.position;
                return new Bounds(new Vector3(p.x + offset.x, p.y + offset.y, p.z), new Vector3(_size.x * Math.Abs(scaleX), _size.y * Math.Abs(scaleY), 0f));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2); // all but "Ignore Raycast"

        /// <summary>
        /// True by default, as in the engine: a ray that starts inside a box (or on its edge, not entering it)
        /// hits that box at distance 0. False skips such boxes.
        /// </summary>
        public static bool queriesStartInColliders { get; set; } = true;

        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>The nearest enabled, active, non-trigger box on the mask's layers along the ray.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = new RaycastHit2D();
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            if (length == 0f) return best;
            float dx = direction.x / length, dy = direction.y / length;
            foreach (Collider2D collider in Collider2D.AllLive())
            {
                if (collider.isTrigger || ((1 << collider.gameObject.layer) & layerMask) == 0) continue;
                Bounds box = collider.bounds;
                float enterX, exitX, enterY, exitY;
                if (!Slab(origin.x, dx, box.min.x, box.max.x, out enterX, out exitX) || !Slab(origin.y, dy, box.min.y, box.max.y, out enterY, out exitY)) continue;
                float enter = Math.Max(enterX, enterY), exit = Math.Min(exitX, exitY);
                if (enter > exit || exit < 0f || (enter < 0f && !queriesStartInColliders)) continue;
                enter = Math.Max(enter, 0f);
                if (enter <= distance && (best.collider == null || enter < best.distance))
                {
                    best = new RaycastHit2D { collider = collider, distance = enter };
                }
            }
            return best;
        }

        // The part of the ray [near, far] between min and max on one axis; false if none.
        private static bool Slab(float o, float d, float min, float max, out float near, out float far)
        {
            near = float.NegativeInfinity;
            far = float.PositiveInfinity;
            if (d == 0f) return o >= min && o <= max;
            near = ((d > 0f ? min : max) - o) / d;
            far = ((d > 0f ? max : min) - o) / d;
            return true;
        }

        /// <summary>
        /// Run by the engine once a frame: OnTriggerEnter2D(other) goes to both objects when two boxes, at least
        /// one a trigger, start to overlap (touching edges do not count). A pair that stops overlapping, or whose
        /// collider is off, may enter again.
        /// </summary>
        internal static void StepTriggers()
        {
            List<Collider2D> live = Collider2D.AllLive();
            var before = _touching;
            var entered = new List<(Collider2D, Collider2D)>();
            _touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    Bounds p = a.bounds, q = b.bounds;
                    if ((a.isTrigger || b.isTrigger) && p.min.x < q.max.x && q.min.x < p.max.x && p.min.y < q.max.y && q.min.y < p.max.y)
                    {
                        _touching.Add((a, b));
                        _touching.Add((b, a));
                        if (!before.Contains((a, b))) entered.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a.Live && b.Live) a.gameObject.SendMessage("OnTriggerEnter2D", b);
                if (a.Live && b.Live) b.gameObject.SendMessage("OnTriggerEnter2D", a);
            }
        }
    }
}
