// Stand-in for the Unity engine: Ray (origin and normalized direction).
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 _origin;
        Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get => _origin; set => _origin = value; }
        public Vector3 direction { get => _direction; set => _direction = value.normalized; }

        public Vector3 GetPoint(float distance) => _origin + _direction * distance;

        public override string ToString() => "Origin: " + _origin + ", Dir: " + _direction;
    }
}
