namespace Utils.Splines
{
    using UnityEngine;

    /// <summary>
    /// A quadratic Bezier curve from start to end pulled towards control; Division is the number
    /// of straight pieces it is drawn with.
    /// </summary>
    public class QuadraticBezier
    {
        private Vector3 _start;
        private Vector3 _control;
        private Vector3 _end;
        private int _division = 16;

        public QuadraticBezier(Vector3 start, Vector3 control, Vector3 end)
        {
            _start = start;
            _control = control;
            _end = end;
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

        /// <summary>
        /// t is clamped to 0..1, since a drawing loop's last step can overshoot 1 by rounding.
        /// Start (0,0,0), control (1,2,0) and end (2,0,0) give (1,1,0) at t 0.5.
        /// </summary>
        public Vector3 GetPointAtTime(float t)
        {
            t = Mathf.Clamp01(t);
            var u = 1 - t;

            return u * u * _start + 2 * u * t * _control + t * t * _end;
        }
    }
}
