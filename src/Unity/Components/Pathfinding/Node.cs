/*
 * A point of the graph: its position, which arc costs and the A* estimate are measured from, and
 * the arcs that leave it.
 */
namespace Unity.Components.Pathfinding
{
    using System.Collections.Generic;
    using UnityEngine;

    public class Node
    {
        private Vector3 _position;
        private List<Arc> _outgoingArcs = new List<Arc>();

        public Node(Vector3 position)
        {
            _position = position;
        }

        public Vector3 PositionV3
        {
            get
            {
                return _position;
            }
        }

        /// <summary>
        /// The list itself is handed out, so Graph.AddArc adds arcs to it directly.
        /// </summary>
        public List<Arc> OutgoingArcs
        {
            get
            {
                return _outgoingArcs;
            }
        }
    }
}
