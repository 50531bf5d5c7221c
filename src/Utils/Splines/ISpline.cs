/*
 * A curve through Transform nodes whose sampled points, each a position, tangent and normal, are
 * kept in Cache for readers such as SplineRoad.
 */
namespace Utils.Splines
{
    using System.Collections.Generic;
    using UnityEngine;

    public interface ISpline
    {
        List<SplinePointData> Cache { get; }

        List<Transform> Nodes { get; }

        int Division { get; set; }

        float Tension { get; set; }

        bool Closed { get; set; }

        void AddPoint();

        void AddPoint(Vector3 position);

        void RemovePoint(int index);

        void UpdateCurve();

        void RebuildCurve();

        Vector3 GetPositionAt(float t);

        Vector3 GetTangentAt(float t);

        Vector3 GetNormalAt(float t, Vector3 worldUp);
    }
}
