namespace Utils.Splines
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A flat strip of the given width centred on a spline: for each point of the spline's Cache
    /// the edge along its normal (the left, as the normal is Cross(tangent, up)), then the edge
    /// against it, so Cache draws as a triangle strip.
    /// </summary>
    public class SplineRoad
    {
        private List<Vector3> _cache = new List<Vector3>();

        /// <summary>
        /// Reads the spline's Cache as it is, so the spline must have been rebuilt first. The
        /// edges lie half the width from each point; a point whose normal is zero (a tangent along
        /// up) gives both edges at the point itself.
        /// </summary>
        public SplineRoad(ISpline spline, float width)
        {
            var halfWidth = width / 2;
            foreach (var point in spline.Cache)
            {
                var side = point.normal.normalized * halfWidth;
                _cache.Add(point.position + side);
                _cache.Add(point.position - side);
            }
        }

        public List<Vector3> Cache
        {
            get
            {
                return _cache;
            }
        }
    }
}
