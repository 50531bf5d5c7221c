namespace Unity.Components.Pathfinding
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A* over a graph's arcs: the cost of a path is the sum of its arcs' Cost and the estimate of
    /// the rest is the straight-line distance to the end node.
    /// </summary>
    public class AStar
    {
        private Graph _graph;
        private Node[] _path;

        public AStar(Graph graph)
        {
            _graph = graph;
        }

        /// <summary>
        /// The nodes of the last search's path from its start to its end node, both included, or
        /// null when that search found none.
        /// </summary>
        public Node[] PathByNodes
        {
            get
            {
                return _path;
            }
        }

        /// <summary>
        /// Returns whether a path exists. A start equal to the end gives a path of that one node;
        /// a node that is not in the graph gives no path.
        /// </summary>
        public bool SearchPath(Node start, Node end)
        {
            _path = null;
            if (!_graph.Nodes.Contains(start) || !_graph.Nodes.Contains(end))
            {
                return false;
            }

            var open = new List<Node>();
            var costs = new Dictionary<Node, float>();
            // The cost so far plus the estimate of the rest; the open node with the lowest goes next.
            var scores = new Dictionary<Node, float>();
            var previous = new Dictionary<Node, Node>();

            open.Add(start);
            costs[start] = 0;
            scores[start] = Estimate(start, end);

            while (open.Count > 0)
            {
                var current = open[0];
                foreach (var node in open)
                {
                    if (scores[node] < scores[current])
                    {
                        current = node;
                    }
                }

                if (current == end)
                {
                    _path = BuildPath(previous, end);
                    return true;
                }

                open.Remove(current);

                foreach (var arc in current.OutgoingArcs)
                {
                    var next = arc.EndNode;
                    var cost = costs[current] + arc.Cost;

                    float known;
                    if (costs.TryGetValue(next, out known) && known <= cost)
                    {
                        continue;
                    }

                    // A cheaper way into a node already expanded opens it again, so weights below 1
                    // still give a path, if not always the cheapest.
                    costs[next] = cost;
                    scores[next] = cost + Estimate(next, end);
                    previous[next] = current;
                    if (!open.Contains(next))
                    {
                        open.Add(next);
                    }
                }
            }

            return false;
        }

        private float Estimate(Node node, Node end)
        {
            return Vector3.Distance(node.PositionV3, end.PositionV3);
        }

        private Node[] BuildPath(Dictionary<Node, Node> previous, Node end)
        {
            var path = new List<Node>();
            var node = end;
            path.Add(node);
            while (previous.TryGetValue(node, out node))
            {
                path.Add(node);
            }

            path.Reverse();
            return path.ToArray();
        }
    }
}
