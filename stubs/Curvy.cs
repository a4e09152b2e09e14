// Replacement for Curvy (FluffyUnderware.Curvy), written from the game's calls: an open spline
// through the control points that are its child objects, linear interpolation only.
using System.Linq;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public enum CurvyInterpolation { Linear }

    public class CurvySplineSegment : MonoBehaviour
    {
    }

    public class CurvySpline : MonoBehaviour
    {
        public CurvyInterpolation Interpolation;

        public CurvySplineSegment[] ControlPoints => transform.children.Select(c => c.GetComponent<CurvySplineSegment>()).Where(p => p != null).ToArray();

        // Points are read when interpolated, so there is no cache to mark dirty or refresh.
        public void SetDirtyAll(bool dirtyCurve, bool dirtyOrientation) { }
        public void Refresh() { }

        /// <summary>The point at tf (0..1, the segments in equal parts) in the spline's local space.</summary>
        public Vector3 Interpolate(float tf)
        {
            Segment(tf, out Vector3 from, out Vector3 to, out float local);
            return Vector3.Lerp(from, to, local);
        }

        public Vector3 GetTangent(float tf)
        {
            Segment(tf, out Vector3 from, out Vector3 to, out _);
            return (to - from).normalized;
        }

        void Segment(float tf, out Vector3 from, out Vector3 to, out float local)
        {
            CurvySplineSegment[] points = ControlPoints;
            float along = Mathf.Clamp01(tf) * (points.Length - 1);
            int index = (int)Mathf.Min(along, points.Length - 2);
            from = points[index].transform.localPosition;
            to = points[index + 1].transform.localPosition;
            local = along - index;
        }
    }
}
