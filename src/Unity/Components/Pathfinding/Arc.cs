namespace Unity.Components.Pathfinding
{
    using UnityEngine;

    public class Arc
    {
        private Node _startNode;
        private Node _endNode;
        private float _weight;

        public Arc(Node startNode, Node endNode, float weight)
        {
            _startNode = startNode;
            _endNode = endNode;
            _weight = weight;
        }

        public Node StartNode
        {
            get
            {
                return _startNode;
            }
        }

        public Node EndNode
        {
            get
            {
                return _endNode;
            }
        }

        public float Weight
        {
            get
            {
                return _weight;
            }
        }

        /// <summary>
        /// The weight scales the arc's straight length, so with weights of 1 or more the
        /// straight-line estimate AStar uses never overrates the rest of a path: weight 2 on an arc
        /// 3 units long costs 6.
        /// </summary>
        public float Cost
        {
            get
            {
                return _weight * Vector3.Distance(_startNode.PositionV3, _endNode.PositionV3);
            }
        }
    }
}
