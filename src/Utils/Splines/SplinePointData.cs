namespace Utils.Splines
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// One cached sample of a spline: its position, unit tangent and side normal.
    /// </summary>
    public struct SplinePointData
    {
        public Vector3 position;
        public Vector3 tangent;
        public Vector3 normal;

        public static List<Vector3> ToListOfVector3(List<SplinePointData> points)
        {
            var result = new List<Vector3>(points.Count);
            foreach (var point in points)
            {
                result.Add(point.position);
            }

            return result;
        }
    }
}
