/*
 * A static registry of travellers per node, shared by all instances and kept for the process
 * lifetime. Register adds without duplicates. UnRegister removes, and both create an empty list
 * for an unknown node.
 */
using UnityEngine;
using System.Collections.Generic;

public class GraphTravellers : MonoBehaviour
{
    private static Dictionary<GraphNode, List<GraphTraveller>> _nodes = 
		new Dictionary<GraphNode, List<GraphTraveller>>();

    public static void Register(GraphTraveller t, GraphNode n)
    {
        if (!_nodes.ContainsKey(n))
            _nodes.Add(n, new List<GraphTraveller>());

        List<GraphTraveller> nodelist = _nodes[n];
        if (!nodelist.Contains(t))
            nodelist.Add(t);
    }

    public static void UnRegister(GraphTraveller t, GraphNode n)
    {
        if (!_nodes.ContainsKey(n))
            _nodes.Add(n, new List<GraphTraveller>());

        List<GraphTraveller> nodelist = _nodes[n];
        if (nodelist.Contains(t))
            nodelist.Remove(t);
    }

    public GraphTraveller redP;
}
