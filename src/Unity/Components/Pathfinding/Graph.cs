namespace Unity.Components.Pathfinding
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A directed graph of positioned nodes joined by weighted arcs. A two-way link is two arcs.
    /// </summary>
    public class Graph
    {
        private List<Node> _nodes = new List<Node>();

        public List<Node> Nodes
        {
            get
            {
                return _nodes;
            }
        }

        public Node AddNode(Vector3 position)
        {
            var node = new Node(position);
            _nodes.Add(node);
            return node;
        }

        /// <summary>
        /// Adds a one-way arc; adding the same pair again adds a second, parallel arc.
        /// </summary>
        public Arc AddArc(Node from, Node to, float weight)
        {
            var arc = new Arc(from, to, weight);
            from.OutgoingArcs.Add(arc);
            return arc;
        }
    }
}
