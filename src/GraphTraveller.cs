/*
 * Moves an object along paths that GraphBuilder computes between From and To. In Moving, Move
 * steps toward each path node in turn. When Move returns false, the object switches to Waiting and
 * orbits the point where it stopped. After WaitingTimeout it picks a new From and To with
 * GetRandomNode and rebuilds the path. The path is cached until RebuildPath clears it.
 */
using Unity.Components;
using Unity.Components.Pathfinding;
using UnityEngine;

public class GraphTraveller : MonoBehaviour
{
    public bool Enemy;
    public int Clones;

    public GraphBuilder Graph;
    public GraphNode From;
    public GraphNode To;
    public float Speed = 10;
    public float Radius = 2;

    Vector3 _lastRotation = Vector3.zero;
    public float RotationSpeed = 20;

    /// <summary>
    /// Computed once when both ends are set; a null result is retried on each access, since _path
    /// stays null.
    /// </summary>
    public Unity.Components.Pathfinding.Node[] Path
    {
        get
        {
            if (From != null && To != null && _path == null)
                _path = Graph.GetPath(From, To);

            return _path;
        }
    }

    public Node[] RebuildPath()
    {
        _path = null;
        _path = Path;
        return Path;
    }

    public void MoveOnSphere(Vector3 center, float delta, bool rotate)
    {
        // Angles grow per axis in the ratio 1 : 0.1 : 0.3. Once any axis passes 360, all three are
        // wrapped.
        _lastRotation += new Vector3(1, 0.1f, 0.3f) * RotationSpeed * delta;
        if (_lastRotation.x > 360 || _lastRotation.y > 360 || _lastRotation.z > 360)
            _lastRotation = new Vector3(_lastRotation.x % 360, _lastRotation.y % 360, _lastRotation.z % 360);

        var rot = Quaternion.Euler(_lastRotation);
        if (rotate)
            transform.rotation = rot;

        // Offsets the center by a rotated vector of length Radius, keeping the object on a sphere
        // of that radius.
        var direction = rot * new Vector3(0, 0, -Radius);
        transform.position = direction + center;
    }

    Node[] _path = null;
    int _currentNodeIndex;

    public TravellerState State = TravellerState.Waiting;

    public enum TravellerState
    {
        None, Waiting, Moving
    }

    Vector3 _waitingCenter;
    float _waitingStarted;
    public float WaitingTimeout;

    public bool SnapOnStart = true;

    void Start()
    {
        // Copies made by Instantiate get "(Clone)" in their name, so they skip this step and do
        // not clone again.
        if (!name.ToLower().Contains("clone"))
        {
            for (int i = 0; i < Clones; i++)
            {
                var go = Instantiate(gameObject);
                go.transform.parent = transform.parent;
            }
        }
        // Adds a random amount of up to half the speed; 20 becomes a value from 20 to 30.
        RotationSpeed += Random.value * RotationSpeed / 2;
        RebuildPath();
        _lastRotation = UnityUtils.GetRandomVector3(360f);
        // Index 0 is the start point, which SnapOnStart jumps to, so movement aims at node 1
        // first.
        _currentNodeIndex = 1;

        // The first wait is measured from startup, since _waitingStarted starts at 0.
        WaitingTimeout = 5 * Random.value;

        if (SnapOnStart && Path != null)
            transform.position = Path[0].PositionV3;

        if (Path != null)
            State = TravellerState.Moving;
        else
        {
            _waitingCenter = transform.position;
            State = TravellerState.Waiting;
        }
    }

    void Update()
    {
        if (State == TravellerState.Waiting)
        {
            // This clock ignores Time.timeScale, unlike the Time.deltaTime used for motion.
            if (Time.realtimeSinceStartup - _waitingStarted > WaitingTimeout)
            {
                // The previous target becomes the new start, so trips chain from node to node.
                if (To != null)
                    From = To;
                else
                    From = Graph.GetRandomNode();

                To = Graph.GetRandomNode();

                RebuildPath();

                if (_path == null)
                {
                    _waitingStarted = Time.realtimeSinceStartup;
                    State = TravellerState.Waiting;
                }
                else
                {
                    _currentNodeIndex = 1;

                    if (SnapOnStart)
                        transform.position = Path[0].PositionV3;

                    State = TravellerState.Moving;
                }
            }
            else
            {
                MoveOnSphere(_waitingCenter, Time.deltaTime, true);
            }
        }
        else if (State == TravellerState.Moving)
        {
            if (!Move(Time.deltaTime))
                //waiting for new target
            {
                _waitingStarted = Time.realtimeSinceStartup;
                _waitingCenter = transform.position;
                State = TravellerState.Waiting;
            }
        }
    }

    public bool Move(float delta)
    {
        // False with no path or after the last node, which sends Update into Waiting.
        if (Path == null || _currentNodeIndex >= Path.Length)
            return false;

        var target = Path[_currentNodeIndex];

        transform.position = Vector3.MoveTowards(transform.position, target.PositionV3, delta * Speed);


        if (target.PositionV3.IsCloserTo(transform.position))
        {
            _currentNodeIndex++;
            // The cap at Path.Length makes the next Move return false instead of indexing past the
            // end.
            _currentNodeIndex = Mathf.Min(_currentNodeIndex, Path.Length);
        }

        return true;
    }

    void OnDrawGizmos()
    {
        if (Path == null)
            return;

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, 0.2f);
        for (int v = 0; v < Path.Length - 1; v++)
            Gizmos.DrawLine(Path[v].PositionV3, Path[v + 1].PositionV3);
    }
}
