using System.Collections.Generic;
using Unity.Components.Pathfinding;
using Unity.Components.Logs;
using UnityEngine;

/// <summary>
/// Builds a two-way pathfinding graph from the child transforms, one GraphNode per child, and
/// removes part of the enemies when a node opens.
/// </summary>
public class GraphBuilder : MonoBehaviour
{
    public List<GraphNode> Nodes;

    private Unity.Components.Pathfinding.Graph _graph;
    private GraphNode _lastOpened;

    private List<GraphTraveller> _enemies;
    private Dictionary<Transform, Vector3> _pulledEnemies = new Dictionary<Transform, Vector3>();
    private int _pullCount = -1;

    /// <summary>
    /// Renames children to "Node0", "Node1"... in sibling order and links only open nodes to open
    /// out-links, each arc with weight 1 in both directions.
    /// </summary>
    public Graph RebuildGraph()
    {
        Log.Debug("rebuilding graph");
        Nodes.Clear();

        _graph = new Graph();

        var index = 0;
        foreach (Transform node in transform)
        {
            var gnode = node.GetComponent<GraphNode>();
            if (gnode == null)
                gnode = node.gameObject.AddComponent<GraphNode>();
            
            node.name = "Node" + index;
            Nodes.Add(gnode);
            gnode.Node = _graph.AddNode(node.position);
            // Subscribes once per node however often the graph is rebuilt.
            gnode.OnOpened -= OnOpened;
            gnode.OnOpened += OnOpened;

            index++;
        }

        foreach (var node in Nodes)
        {
            if (node.Open)
                foreach (var outlink in node.OutLinks)
                {
                    if (outlink.Open)
                    {
                        _graph.AddArc(node.Node, outlink.Node, 1);
                        _graph.AddArc(outlink.Node, node.Node, 1);
                    }
                }
        }

        return _graph;
    }

    /// <summary>
    /// Runs when a player gaze opens a node; a repeat call for the same node as _lastOpened is
    /// ignored.
    /// </summary>
    void OnOpened(GraphNode node)
    {
        node.OnOpened -= OnOpened;
        if (_lastOpened == node)
            return;

        _lastOpened = node;
        foreach (var n in Nodes)
        {
            if (n.Open)
                foreach (var outlink in n.OutLinks)
                {
                    if ((n == node || outlink == node) && outlink.Open)
                    {
                        _graph.AddArc(n.Node, outlink.Node, 1);
                        _graph.AddArc(outlink.Node, n.Node, 1);
                    }
                }
        }

        // The arcs added just above go into the old graph, which this rebuild replaces.
        RebuildGraph();

        // The enemy list is taken once, on the first opened node; _pullCount is a quarter of it,
        // rounded down, e.g. 10 enemies give 2.
        if (_enemies == null)
        {
            var travellers = FindObjectsOfType<GraphTraveller>();
           

            _enemies = new List<GraphTraveller>();
            foreach (GraphTraveller t in travellers)
                if (t.Enemy)
                    _enemies.Add(t);

            _pullCount = _enemies.Count / 4;

        }


        // Removing index i shifts the list, so this takes every other remaining enemy, and the
        // bound is re-read from the shrinking Count each pass.
        for (int i = 0; i < Mathf.Min(_pullCount, _enemies.Count); i++)
        {
            var enemy = _enemies[i];
            _enemies.Remove(enemy);
            _pulledEnemies.Add(enemy.transform, node.transform.position);
            // Destroys only the GraphTraveller component; the transform stays in _pulledEnemies
            // and Update pulls it into the node before destroying its GameObject.
            Destroy(enemy);
        }

        Debug.Log(node.name);
        Debug.Log(_enemies.Count);
    }

    /// <summary>
    /// The last opened node wins once, then _lastOpened is cleared; the loop never ends if no node
    /// is open.
    /// </summary>
    public GraphNode GetRandomNode()
    {
        var result = Nodes[Random.Range(0, Nodes.Count)];
        if (_lastOpened != null)
        {
            result = _lastOpened;
            _lastOpened = null;

        }
        while (!result.Open)
            result = Nodes[Random.Range(0, Nodes.Count)];

        return result;
    }

    public GraphNode AddPoint()
    {
        var go = new GameObject();
        var result = go.AddComponent<GraphNode>();
        go.transform.parent = transform;
        RebuildGraph();
        return result;
    }

    void Start()
    {
        RebuildGraph();
    }

    public Node[] GetPath(GraphNode from, GraphNode to)
    {
        // Outside play mode the graph is rebuilt on every call, so editor gizmos see changes.
        if (_graph == null || !Application.isPlaying)
            RebuildGraph();

        if (_graph == null)
            return null;

        var path = new Unity.Components.Pathfinding.AStar(_graph);
        path.SearchPath(from.Node, to.Node);
        return path.PathByNodes;
    }

    void Update()
    {
        // Removal happens after the loop, because removing from _pulledEnemies while enumerating
        // it would throw.
        var dead = new List<Transform>();
        foreach (var item in _pulledEnemies)
        {
            // Moves at 200 units per second; exact equality holds once MoveTowards lands on the
            // target.
            item.Key.position = Vector3.MoveTowards(item.Key.position, item.Value, Time.deltaTime * 200);
            if (item.Key.position == item.Value)
                dead.Add(item.Key);
        }
        foreach (Transform pulled in dead)
        {
            _pulledEnemies.Remove(pulled);
            Destroy(pulled.gameObject);
        }
    }

    void OnDrawGizmos()
    {
        if (_graph == null)
            RebuildGraph();

        foreach (Unity.Components.Pathfinding.Node node in _graph.Nodes)
        {
            Gizmos.color = Color.white;
            foreach (Arc arc in node.OutgoingArcs)
                Gizmos.DrawLine(arc.StartNode.PositionV3, arc.EndNode.PositionV3);
        }
    }
}
