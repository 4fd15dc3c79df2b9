// Stand-in for Unity's physics queries (UnityEngine.Physics, RaycastHit): raycasts and overlap boxes
// answer from the colliders in the scene with simple shape maths (boxes oriented by their transform,
// spheres); no bodies are simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Physics queries answered from the scene's objects. Candidates walks EngineHost.AllObjects
    /// for enabled colliders on active objects in the layer mask, and TryShape turns each collider
    /// into a world box or sphere. Raycast keeps the nearest entry, while OverlapBox keeps each
    /// shape that meets the query box. Colliders other than boxes, spheres and mesh colliders with
    /// a mesh are never found.
    /// </summary>
    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance, Vector2 textureCoord)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
            this.textureCoord = textureCoord;
        }
        public Collider collider { get; }
        /// <summary>
        /// Always the collider's own transform in this stub, unlike Unity, which gives the attached
        /// rigidbody's transform when there is one.
        /// </summary>
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        // Filled for mesh colliders only, as in Unity: the point on the face of the mesh's box, 0..1.
        public Vector2 textureCoord { get; }
    }

    public static class Physics
    {
        public const int AllLayers = ~0;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        // A collider's shape in the world: a box (centre, unit axes, half sizes) or a sphere.
        private struct Shape
        {
            public bool sphere;
            public Vector3 center;
            public Vector3[] axes;
            public Vector3 half;
            public float radius;
        }

        #region Raycast
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        // The nearest hit within the distance; colliders that hold the origin are not hit, as in Unity.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default(RaycastHit);
            if (direction == Vector3.zero) return false;
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
            {
                if (!TryShape(c, out Shape s)) continue;
                if (!Intersect(s, origin, dir, out float t, out Vector3 normal, out Vector3 local)) continue;
                if (t > maxDistance || (found && t >= hitInfo.distance)) continue;
                // Unity reads the mesh's own UVs at the hit triangle; this stub gives the hit's
                // place on the face of the mesh's bounding box instead.
                Vector2 uv = c is MeshCollider ? FaceCoord(s, local, normal) : Vector2.zero;
                hitInfo = new RaycastHit(c, origin + dir * t, normal, t, uv);
                found = true;
            }
            return found;
        }
        #endregion

        #region OverlapBox
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            return OverlapBox(center, halfExtents, orientation, AllLayers, QueryTriggerInteraction.UseGlobal);
        }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            return OverlapBox(center, halfExtents, orientation, layerMask, QueryTriggerInteraction.UseGlobal);
        }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            Shape box = new Shape
            {
                center = center,
                axes = new[] { orientation * Vector3.right, orientation * Vector3.up, orientation * Vector3.forward },
                half = new Vector3(Mathf.Abs(halfExtents.x), Mathf.Abs(halfExtents.y), Mathf.Abs(halfExtents.z))
            };
            return Candidates(layerMask, queryTriggerInteraction).Where(c => TryShape(c, out Shape s) && Overlaps(box, s)).ToArray();
        }
        #endregion

        #region Shapes
        private static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.enabled && (triggers || !c.isTrigger)) yield return c;
                }
            }
        }

        private static bool TryShape(Collider c, out Shape s)
        {
            s = default(Shape);
            Transform t = c.transform;
            if (c is SphereCollider sc)
            {
                Vector3 scale = t.lossyScale;
                s.sphere = true;
                s.center = t.TransformPoint(sc.center);
                s.radius = Mathf.Abs(sc.radius) * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                return true;
            }
            Vector3 center, size;
            // A MeshCollider counts as the oriented box of its mesh's bounds, for rays and
            // overlaps alike, whereas Unity tests against the mesh's actual shape.
            if (c is BoxCollider bc) { center = bc.center; size = bc.size; }
            else if (c is MeshCollider mc && mc.sharedMesh != null) { center = mc.sharedMesh.bounds.center; size = mc.sharedMesh.bounds.size; }
            else return false;
            s.center = t.TransformPoint(center);
            s.axes = new Vector3[3];
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = Vector3.zero;
                axis[i] = size[i] * 0.5f;
                Vector3 w = t.TransformVector(axis);
                s.half[i] = w.magnitude;
                Vector3 unit = Vector3.zero;
                unit[i] = 1f;
                s.axes[i] = w.sqrMagnitude > 0f ? w.normalized : t.TransformDirection(unit);
            }
            return true;
        }

        // Entry distance along a unit direction; 'local' is the entry point in the box's frame.
        private static bool Intersect(Shape s, Vector3 origin, Vector3 dir, out float t, out Vector3 normal, out Vector3 local)
        {
            t = 0f;
            normal = Vector3.zero;
            local = Vector3.zero;
            if (s.sphere)
            {
                Vector3 m = origin - s.center;
                float b = Vector3.Dot(m, dir), c = m.sqrMagnitude - s.radius * s.radius;
                if (c <= 0f) return false;
                float disc = b * b - c;
                if (b > 0f || disc < 0f) return false;
                t = -b - Mathf.Sqrt(disc);
                normal = (origin + dir * t - s.center).normalized;
                return true;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            Vector3 o = origin - s.center;
            for (int i = 0; i < 3; i++)
            {
                float po = Vector3.Dot(o, s.axes[i]), pd = Vector3.Dot(dir, s.axes[i]), h = s.half[i];
                if (Mathf.Abs(pd) < 1e-8f)
                {
                    if (po < -h || po > h) return false;
                    continue;
                }
                float t1 = (-h - po) / pd, t2 = (h - po) / pd;
                float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
                if (near > tmin) { tmin = near; axis = i; sign = pd > 0f ? -1f : 1f; }
                if (far < tmax) tmax = far;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;
            t = tmin;
            normal = s.axes[axis] * sign;
            Vector3 p = o + dir * t;
            local = new Vector3(Vector3.Dot(p, s.axes[0]), Vector3.Dot(p, s.axes[1]), Vector3.Dot(p, s.axes[2]));
            return true;
        }

        // The hit point on the box face as 0..1: x faces map (z, y), y faces (x, z), z faces (x, y).
        private static Vector2 FaceCoord(Shape s, Vector3 local, Vector3 normal)
        {
            float Along(int i) { return s.half[i] > 0f ? Mathf.Clamp01((local[i] + s.half[i]) / (2f * s.half[i])) : 0.5f; }
            int k = 0;
            for (int i = 1; i < 3; i++) if (Mathf.Abs(Vector3.Dot(normal, s.axes[i])) > Mathf.Abs(Vector3.Dot(normal, s.axes[k]))) k = i;
            if (k == 0) return new Vector2(Along(2), Along(1));
            if (k == 1) return new Vector2(Along(0), Along(2));
            return new Vector2(Along(0), Along(1));
        }

        // Separating axes between two boxes; a sphere against the closest point of the box.
        private static bool Overlaps(Shape box, Shape other)
        {
            if (other.sphere)
            {
                Vector3 d = other.center - box.center, closest = box.center;
                for (int i = 0; i < 3; i++) closest += box.axes[i] * Mathf.Clamp(Vector3.Dot(d, box.axes[i]), -box.half[i], box.half[i]);
                return (closest - other.center).sqrMagnitude <= other.radius * other.radius;
            }
            List<Vector3> tests = new List<Vector3>(box.axes.Concat(other.axes));
            foreach (Vector3 a in box.axes)
            {
                foreach (Vector3 b in other.axes)
                {
                    Vector3 cross = Vector3.Cross(a, b);
                    if (cross.sqrMagnitude > 1e-8f) tests.Add(cross.normalized);
                }
            }
            Vector3 between = other.center - box.center;
            foreach (Vector3 l in tests)
            {
                float ra = 0f, rb = 0f;
                for (int i = 0; i < 3; i++)
                {
                    ra += box.half[i] * Mathf.Abs(Vector3.Dot(box.axes[i], l));
                    rb += other.half[i] * Mathf.Abs(Vector3.Dot(other.axes[i], l));
                }
                if (Mathf.Abs(Vector3.Dot(between, l)) > ra + rb) return false;
            }
            return true;
        }
        #endregion
    }
}
