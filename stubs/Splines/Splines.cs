// Stand-in for Unity's Splines package (UnityEngine.Splines): a spline is its list of knots, walked
// as straight lines between them (by length), not as Bezier curves.
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;

namespace UnityEngine.Splines
{
    public enum BezierTangent { In, Out }
    public enum TangentMode { AutoSmooth, Linear, Mirrored, Continuous, Broken }

    public struct BezierKnot
    {
        public float3 Position;
        public float3 TangentIn;
        public float3 TangentOut;
        public quaternion Rotation;

        public BezierKnot(float3 position) : this(position, float3.zero, float3.zero, quaternion.identity) { }
        public BezierKnot(float3 position, float3 tangentIn, float3 tangentOut, quaternion rotation)
        {
            Position = position;
            TangentIn = tangentIn;
            TangentOut = tangentOut;
            Rotation = rotation;
        }
    }

    public interface ISpline : IReadOnlyList<BezierKnot>
    {
        bool Closed { get; }
        float GetLength();
    }

    public class Spline : ISpline
    {
        private readonly List<BezierKnot> knots = new List<BezierKnot>();
        private readonly List<TangentMode> modes = new List<TangentMode>();

        public Spline() { }

        public bool Closed { get; set; }
        public int Count { get { return knots.Count; } }
        public IEnumerable<BezierKnot> Knots { get { return knots.ToArray(); } }
        public BezierKnot this[int index] { get { return knots[index]; } set { knots[index] = value; } }
        public IEnumerator<BezierKnot> GetEnumerator() { return knots.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public void Add(BezierKnot item) { knots.Add(item); modes.Add(TangentMode.Broken); }
        public void Insert(int index, BezierKnot knot) { knots.Insert(index, knot); modes.Insert(index, TangentMode.Broken); }
        public void RemoveAt(int index) { knots.RemoveAt(index); modes.RemoveAt(index); }
        public void SetTangentMode(int index, TangentMode mode, BezierTangent main = BezierTangent.Out) { modes[index] = mode; }

        // The length in the spline's own space.
        public float GetLength() { return SplineUtility.Length(this); }
    }

    public static class SplineUtility
    {
        internal static float Length<T>(T spline) where T : ISpline
        {
            float total = 0f;
            for (int i = 0; i < SegmentCount(spline); i++) total += Vector3.Distance(spline[i].Position, spline[(i + 1) % spline.Count].Position);
            return total;
        }
        private static int SegmentCount<T>(T spline) where T : ISpline
        {
            return spline.Count < 2 ? 0 : (spline.Closed ? spline.Count : spline.Count - 1);
        }

        // The segment at the share t (0..1) of the length, and how far along it (0..1).
        private static bool Locate<T>(T spline, float t, out int segment, out float along) where T : ISpline
        {
            segment = 0;
            along = 0f;
            int count = SegmentCount(spline);
            if (count == 0) return false;
            float target = Mathf.Clamp01(t) * Length(spline);
            for (int i = 0; i < count; i++)
            {
                float len = Vector3.Distance(spline[i].Position, spline[(i + 1) % spline.Count].Position);
                if (target <= len || i == count - 1)
                {
                    segment = i;
                    along = len <= 0f ? 0f : Mathf.Clamp01(target / len);
                    return true;
                }
                target -= len;
            }
            return false;
        }

        public static float3 EvaluatePosition<T>(T spline, float t) where T : ISpline
        {
            if (spline.Count == 0) return float3.zero;
            if (!Locate(spline, t, out int i, out float along)) return spline[0].Position;
            return Vector3.Lerp(spline[i].Position, spline[(i + 1) % spline.Count].Position, along);
        }
        // The rate of change of position over t: the segment's direction times the whole length.
        public static float3 EvaluateTangent<T>(T spline, float t) where T : ISpline
        {
            if (!Locate(spline, t, out int i, out float along)) return float3.zero;
            Vector3 from = spline[i].Position, to = spline[(i + 1) % spline.Count].Position;
            return (to - from).normalized * Length(spline);
        }
        public static float3 EvaluateUpVector<T>(T spline, float t) where T : ISpline
        {
            if (!Locate(spline, t, out int i, out float along)) return new float3(0f, 1f, 0f);
            Quaternion a = Rotation(spline[i]), b = Rotation(spline[(i + 1) % spline.Count]);
            return Quaternion.Slerp(a, b, along) * Vector3.up;
        }
        // A knot made without a rotation (all zeros) counts as unrotated.
        private static Quaternion Rotation(BezierKnot knot)
        {
            Quaternion q = knot.Rotation;
            return q.x == 0f && q.y == 0f && q.z == 0f && q.w == 0f ? Quaternion.identity : q;
        }
    }

    public class SplineContainer : MonoBehaviour
    {
        private List<Spline> splines = new List<Spline> { new Spline() };

        public Spline Spline
        {
            get { return splines.Count == 0 ? null : splines[0]; }
            set { if (splines.Count == 0) splines.Add(value); else splines[0] = value; }
        }
        public IReadOnlyList<Spline> Splines
        {
            get { return splines; }
            set { splines = new List<Spline>(value); }
        }

        // Positions and directions in world space, through the container's transform.
        public float3 EvaluatePosition(float t) { return transform.TransformPoint(SplineUtility.EvaluatePosition(Spline, t)); }
        public float3 EvaluateTangent(float t) { return transform.TransformVector(SplineUtility.EvaluateTangent(Spline, t)); }
        public float3 EvaluateUpVector(float t) { return transform.TransformDirection(SplineUtility.EvaluateUpVector(Spline, t)); }
    }

    public class SplineAnimate : MonoBehaviour
    {
        public enum LoopMode { Once, Loop, LoopEaseInOnce, PingPong }

        private SplineContainer container;
        private float elapsed;
        private float duration = 1f;

        public bool PlayOnAwake { get; set; } = true;
        public LoopMode Loop { get; set; } = LoopMode.Loop;
        public bool IsPlaying { get; private set; }

        public SplineContainer Container
        {
            get { return container; }
            set { container = value; UpdateTransform(); }
        }
        public float Duration
        {
            get { return duration; }
            set { duration = Mathf.Max(0f, value); UpdateTransform(); }
        }
        // Setting the time places the object at once.
        public float ElapsedTime
        {
            get { return elapsed; }
            set { elapsed = value; UpdateTransform(); }
        }

        public void Play() { IsPlaying = true; }

        private void Start()
        {
            if (PlayOnAwake) Play();
        }

        private void Update()
        {
            if (!IsPlaying || container == null) return;
            elapsed += Time.deltaTime;
            if (Loop == LoopMode.Once && elapsed >= duration)
            {
                elapsed = duration;
                IsPlaying = false;
            }
            UpdateTransform();
        }

        // Where the time falls on the spline for the loop mode (0..1).
        private float SplineT()
        {
            if (duration <= 0f) return 0f;
            float t = elapsed / duration;
            switch (Loop)
            {
                case LoopMode.Once: return Mathf.Clamp01(t);
                case LoopMode.PingPong:
                    float p = Mathf.Repeat(t, 2f);
                    return p <= 1f ? p : 2f - p;
                default:
                    if (t <= 1f) return Mathf.Max(0f, t);
                    float r = Mathf.Repeat(t, 1f);
                    return r == 0f ? 1f : r;
            }
        }

        // The object sits on the spline facing along it, up as the knots' rotation gives.
        private void UpdateTransform()
        {
            if (container == null || container.Spline == null || container.Spline.Count == 0) return;
            float t = SplineT();
            transform.position = container.EvaluatePosition(t);
            Vector3 forward = container.EvaluateTangent(t);
            if (forward.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(forward, container.EvaluateUpVector(t));
        }
    }
}
