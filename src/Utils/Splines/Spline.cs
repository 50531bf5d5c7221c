/*
 * Builds a cubic Hermite spline through the child transforms of a parent, with tangents scaled by
 * a tension factor (0.5 gives a Catmull-Rom curve). The node list mirrors the parent's children.
 * UpdateCurve refreshes it, and the constructor and both AddPoint overloads call UpdateCurve.
 * RebuildCurve samples Division+1 points per segment into the cache, while GetPositionAt evaluates
 * the curve straight from the nodes without using the cache. Open curves zero the outer tangent of
 * the first and last segments, and closed curves wrap node indices so the last segment returns to
 * node 0. The cache stays stale after changes to the nodes, tension, division or closed flag until
 * RebuildCurve runs again.
 */
namespace Utils.Splines
{
    using System.Collections.Generic;
    using UnityEngine;

    public class Spline : ISpline
    {
        /// <summary>
        /// Node transforms are this parent's children, in hierarchy order.
        /// </summary>
        private Transform _parent;

        /// <summary>
        /// Points sampled by the last RebuildCurve; empty when there are fewer than two nodes.
        /// </summary>
        private List<SplinePointData> _cache = new List<SplinePointData>();
        private List<Transform> _nodes = new List<Transform>();
        /// <summary>
        /// Each segment stores Division + 1 samples.
        /// </summary>
        private int _division = 16;
        /// <summary>
        /// Scales the tangents, which are differences between a point's neighbours; 0.5 gives the
        /// standard Catmull-Rom tangents.
        /// </summary>
        private float _tension = 0.5f;
        private bool _closed = true;

        public Spline(Transform parent)
        {
            _parent = parent;

            UpdateCurve();
        }

        #region ISpline

        public List<SplinePointData> Cache
        {
            get
            {
                return _cache;
            }
        }

        public List<Transform> Nodes
        {
            get
            {
                return _nodes;
            }
        }

        public int Division
        {
            get
            {
                return _division;
            }

            set
            {
                _division = value;
            }
        }

        public float Tension
        {
            get
            {
                return _tension;
            }

            set
            {
                _tension = value;
            }
        }

        public bool Closed
        {
            get
            {
                return _closed;
            }

            set
            {
                _closed = value;
            }
        }

        public void AddPoint()
        {
            var newPoint = CreateSplineNodeTransform();
            // The new child is not yet in _nodes, so these indices still refer to the existing
            // nodes. With two or more nodes the last step is continued: last (2,0,0) and previous
            // (1,0,0) give (3,0,0).
            if (_nodes.Count > 1)
            {
                newPoint.position = 2 * _nodes[_nodes.Count - 1].position - _nodes[_nodes.Count - 2].position;
            }
            else if (_nodes.Count == 1)
            {
                // A second node goes to (-1,0,0) and a first node to (1,0,0), in world space.
                newPoint.position = new Vector3(-1, 0, 0);
            }
            else
            {
                newPoint.position = new Vector3(1, 0, 0);
            }

            // Picks up and renames the new child; the cache is not rebuilt here.
            UpdateCurve();
        }

        public void AddPoint(Vector3 position)
        {
            var newPoint = CreateSplineNodeTransform();
            newPoint.position = position;

            UpdateCurve();
        }

        public void RemovePoint(int index)
        {
            // Only the node and the list change; the cache keeps its old samples until
            // RebuildCurve runs.
            Object.DestroyImmediate(_nodes[index].gameObject);
            _nodes.RemoveAt(index);
        }

        // Update transform's childs list to our saved points list
        public void UpdateCurve()
        {
            _nodes.Clear();
            int i = 0;
            foreach (Transform node in _parent)
            {
                node.name = "Node" + i;
                _nodes.Add(node);
                i++;
            }
        }

        public void RebuildCurve()
        {
            // Destroyed transforms compare equal to null in Unity, so a node destroyed elsewhere
            // triggers a resync with the parent's children before sampling.
            UpdateCurveIfNodeDestroyed();

            _cache.Clear();
            if (_nodes.Count < 2)
            {
                return;
            }

            if (_closed)
            {
                RebuildAsClosed();
            }
            else
            {
                Rebuild();
            }
        }

        public Vector3 GetPositionAt(float t)
        {
            if (_nodes.Count < 2)
            {
                return Vector3.zero;
            }

            if (_closed)
            {
                return GetPositionAtClosed(t);
            }
            else
            {
                return GetPosition(t);
            }
        }

        public Vector3 GetTangentAt(float t)
        {
            // On an open curve, t + 0.001 beyond 1 clamps to the last node and gives a zero
            // difference, so at t = 1 the difference is taken backwards.
            if (t == 1.0f)
            {
                return (GetPositionAt(t) - GetPositionAt(t - 0.001f)).normalized;
            }

            return (GetPositionAt(t + 0.001f) - GetPositionAt(t)).normalized;
        }

        public Vector3 GetNormalAt(float t, Vector3 worldUp)
        {
            // The result is zero when the tangent is parallel to worldUp.
            return Vector3.Cross(GetTangentAt(t), worldUp).normalized;
        }
        #endregion

        #region Private

        private Transform CreateSplineNodeTransform()
        {
            // Named by the current count, though UpdateCurve later renames all children by sibling
            // order.
            var go = new GameObject("Node" + _nodes.Count);
            go.transform.parent = _parent;
            go.transform.hideFlags = HideFlags.NotEditable;

            return go.transform;
        }

        private void UpdateCurveIfNodeDestroyed()
        {
            foreach (var node in _nodes)
            {
                if (node == null)
                {
                    UpdateCurve();
                    break;
                }
            }
        }

        private void Rebuild()
        {
            // count is the last node index and also the number of segments. With 4 nodes, segment
            // 0 uses nodes 0,0,1,2 and is First, and segment 2 uses nodes 1,2,3,3 and is Last,
            // because the outer neighbours are clamped to the ends.
            var count = _nodes.Count - 1;
            int p0Index;
            int p1Index;
            int p2Index;
            int p3Index;

            for (var i = 0; i < count; i++)
            {
                p1Index = i;
                p0Index = Mathf.Clamp(i - 1, 0, count);
                p2Index = i + 1;
                p3Index = Mathf.Clamp(i + 2, 0, count);

                var segmentType = SplineSegmentType.Middle;
                if (p1Index == 0)
                {
                    segmentType = SplineSegmentType.First;
                }

                // Checked after First, so with exactly two nodes the single segment counts as Last
                // and only its end tangent is zeroed.
                if (p2Index == count)
                {
                    segmentType = SplineSegmentType.Last;
                }

                // Neighbouring segments both include their shared endpoint, so 4 nodes at Division
                // 16 give 3 × 17 = 51 cache entries.
                _cache.AddRange(CalculateSplineSegment(
                     _nodes[p0Index].position,
                     _nodes[p1Index].position,
                     _nodes[p2Index].position,
                     _nodes[p3Index].position,
                     segmentType));
            }
        }

        private void RebuildAsClosed()
        {
            var count = _nodes.Count - 1;
            int p0Index;
            int p1Index;
            int p2Index;
            int p3Index;

            // A closed curve has one segment per node; with 4 nodes, segment 3 uses nodes 2, 3, 0,
            // 1 and closes the loop back to node 0.
            for (var i = 0; i < count + 1; i++)
            {
                p1Index = i;
                p0Index = GetCycledIndex(i - 1, count);
                p2Index = GetCycledIndex(i + 1, count);
                p3Index = GetCycledIndex(i + 2, count);

                _cache.AddRange(CalculateSplineSegment(
                    _nodes[p0Index].position,
                    _nodes[p1Index].position,
                    _nodes[p2Index].position,
                    _nodes[p3Index].position,
                    SplineSegmentType.Middle));
            }
        }

        private Vector3 GetPosition(float t)
        {
            // Parameters at or beyond the ends snap to the first or last node.
            if (t >= 1)
            {
                return _nodes[_nodes.Count - 1].position;
            }

            if (t <= 0)
            {
                return _nodes[0].position;
            }

            // t spans all segments evenly: with 4 nodes, t = 0.5 scales to 1.5, which is segment 1
            // at local time 0.5, using nodes 0, 1, 2, 3.
            var scaledValue = ((_nodes.Count - 1) * t);
            var pointIndex = (int)scaledValue;
            scaledValue -= pointIndex;

            var p1Index = pointIndex;
            var p2Index = pointIndex + 1;
            // Outer neighbours fall back to the segment's own endpoints when there is no node
            // beyond them.
            var p0Index = p1Index;
            var p3Index = p2Index;
            if (p1Index > 0)
            {
                p0Index = p1Index - 1;
            }

            if (p2Index < _nodes.Count - 1)
            {
                p3Index = p2Index + 1;
            }

            SplineSegmentType segmentType = SplineSegmentType.Middle;
            if (p1Index == 0)
            {
                segmentType = SplineSegmentType.First;
            }

            if (p2Index == _nodes.Count - 1)
            {
                segmentType = SplineSegmentType.Last;
            }

            return CalculateHermitePointData(scaledValue, _nodes[p0Index].position, _nodes[p1Index].position, _nodes[p2Index].position, _nodes[p3Index].position, segmentType).position;
        }

        private Vector3 GetPositionAtClosed(float t)
        {
            // Both ends of the range map to node 0, where a closed curve starts and ends.
            if (t >= 1 || t <= 0)
            {
                return _nodes[0].position;
            }

            var count = _nodes.Count - 1;
            // Scaled by the node count because a closed curve has one more segment: with 4 nodes,
            // t = 0.9 gives 3.6, which is segment 3 at 0.6, using nodes 2, 3, 0, 1.
            var scaledValue = _nodes.Count * t;
            var pointIndex = (int)scaledValue;
            scaledValue -= pointIndex;

            var p1Index = pointIndex;
            var p2Index = GetCycledIndex(pointIndex + 1, count);
            var p0Index = GetCycledIndex(p1Index - 1, count);
            var p3Index = GetCycledIndex(p1Index + 2, count);

            return CalculateHermitePointData(scaledValue, _nodes[p0Index].position, _nodes[p1Index].position, _nodes[p2Index].position, _nodes[p3Index].position, SplineSegmentType.Middle).position;
        }

        /// <summary>
        /// Wraps by one lap only: with lastIndex 3, index -1 gives 3, 4 gives 0 and 5 gives 1.
        /// </summary>
        private int GetCycledIndex(int index, int lastIndex)
        {
            if (index < 0)
            {
                return lastIndex - Mathf.Abs(index) + 1;
            }
            else if (index > lastIndex)
            {
                return index - lastIndex - 1;
            }

            return index;
        }

        private SplinePointData[] CalculateSplineSegment(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, SplineSegmentType segmentType)
        {
            // Samples run from t = 0 to t = 1 inclusive in Division steps.
            SplinePointData[] points = new SplinePointData[_division + 1];

            float step = 1.0f / _division;
            float t = 0f;

            for (int i = 0; i < points.Length; i++)
            {
                points[i] = CalculateHermitePointData(t, p0, p1, p2, p3, segmentType);
                t += step;
            }

            return points;
        }

        private SplinePointData CalculateHermitePointData(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, SplineSegmentType segmentType)
        {
            var pointData = new SplinePointData();
            pointData.position = CalculateHermitePosition(t, p0, p1, p2, p3, segmentType);

            // The tangent is a forward difference over 0.001 of the segment parameter.
            var nextPoint = CalculateHermitePosition(t + 0.001f, p0, p1, p2, p3, segmentType);
            pointData.tangent = (nextPoint - pointData.position).normalized;

            // Last segments take a backward difference, so the sample at t = 1 does not step past
            // the segment's end.
            if (segmentType == SplineSegmentType.Last)
            {
                nextPoint = CalculateHermitePosition(t - 0.001f, p0, p1, p2, p3, segmentType);
                pointData.tangent = (pointData.position - nextPoint).normalized;
            }

            // The normal lies in the horizontal plane and is not normalized; its length shrinks as
            // the tangent nears vertical.
            pointData.normal = Vector3.Cross(pointData.tangent, Vector3.up);

            return pointData;
        }

        private Vector3 CalculateHermitePosition(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, SplineSegmentType segmentType)
        {
            float t2 = t * t;
            float t3 = t2 * t;

            // precomputing m0 and m1
            Vector3 m0 = _tension * (p2 - p0);
            // The tangent at p1 and p2 is tension times the span between that point's neighbours.
            Vector3 m1 = _tension * (p3 - p1);

            // check bounds and recalculate m0/m1 accordingly
            if (segmentType == SplineSegmentType.First)
            {
                // A zero end tangent makes an open curve leave its first node, or reach its last
                // node, with zero velocity.
                m0 = Vector3.zero;
            }
            else if (segmentType == SplineSegmentType.Last)
            {
                m1 = Vector3.zero;
            }

            // precomputing some stuff that the basis uses
            float a = 2.0f * t3 - 3.0f * t2 + 1.0f;
            // a and b sum to 1 for every t, with a = 1 at t = 0 and b = 1 at t = 1, so the segment
            // runs from p1 to p2 while c and d weight the tangents.
            float b = -2.0f * t3 + 3.0f * t2;
            float c = t3 - 2.0f * t2 + t;
            float d = t3 - t2;

            // calcualte the value with the basis
            return a * p1 + b * p2 + c * m0 + d * m1;
        }
        #endregion
    }

    /// <summary>
    /// Marks which end of an open curve a segment touches, so that end's tangent can be zeroed.
    /// </summary>
    public enum SplineSegmentType
    {
        First,
        Middle,
        Last,
    }
}
