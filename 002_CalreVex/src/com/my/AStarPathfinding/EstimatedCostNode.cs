/*
 * Pairs a candidate node with its search priority and orders candidates by that priority
 * ascending. The priority is the cost of stepping to the node plus Vector3Utils.FastDistance from
 * it to the goal.
 */
using System;

namespace com.my.AStarPathfinding
{
    public class EstimatedCostNode : IComparable
    {
        public Node currentNode;
        public float cost;

        public EstimatedCostNode(Node currentNode, float cost, Node lastNode)
        {
            this.currentNode = currentNode;
            // With an edge cost of 2 and a distance result of 3, cost becomes 5.
            this.cost = cost + Vector3Utils.FastDistance(ref currentNode.position, ref lastNode.position);
        }

        public int CompareTo(object obj)
        {
            EstimatedCostNode other = (EstimatedCostNode)obj;

            if (this.cost == other.cost)
            {
                return 0;
            }
            else if (this.cost > other.cost)
            {
                return 1;
            }
            return -1;
        }
    }
}
