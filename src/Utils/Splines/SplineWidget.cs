namespace Utils.Splines
{
    using UnityEngine;

    /// <summary>
    /// Holds the Spline through this object's children, e.g. the track found by the TrackSpline
    /// tag. The spline is made on first use and reloaded when the number of children changes or a
    /// node was destroyed.
    /// </summary>
    public class SplineWidget : MonoBehaviour
    {
        private Spline _spline;

        public Spline Spline
        {
            get
            {
                if (_spline == null)
                {
                    _spline = new Spline(transform);
                    _spline.RebuildCurve();
                }
                else if (IsChanged())
                {
                    _spline.UpdateCurve();
                    _spline.RebuildCurve();
                }

                return _spline;
            }
        }

        private bool IsChanged()
        {
            if (_spline.Nodes.Count != transform.childCount)
            {
                return true;
            }

            foreach (var node in _spline.Nodes)
            {
                if (node == null)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
