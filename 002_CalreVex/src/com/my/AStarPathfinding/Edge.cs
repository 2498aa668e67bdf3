/*
 * A serializable link to another Node that carries a cost and a bit set of PathFindingCode flags.
 * Only nextNodeID survives serialization; the Node reference is restored afterwards through
 * RecreateEdge.
 */
using System;
using UnityEngine;

namespace com.my.AStarPathfinding
{
    /// <summary>
    /// Edge class between two node
    /// </summary>
    [System.Serializable]
    public class Edge : IComparable
    {
        public int nextNodeID;
        public float cost;

        /// <summary>
        /// Bit n set means the PathFindingCode with value n applies. The constructor sets 0, which
        /// means no flags.
        /// </summary>
        public int actionCode;
        [System.NonSerialized]
        private Node nextNode;

        public Node NextNode
        {
            get { return this.nextNode; }
            set { this.nextNode = value; }
        }


        public Edge(Node node)
        {
            this.nextNodeID = node.id;
            this.nextNode = node;
            this.actionCode = 0;
        }

        public void RecreateEdge(Node node)
        {
            this.nextNode = node;
        }

        public bool ContainActionCode(PathFindingCode code)
        {
            // For actionCode 5 (binary 101), codes with values 0 and 2 test true and the code with
            // value 1 tests false.
            if ((actionCode & (1 << (int)code)) != 0)
            {
                return true;
            }
            return false;
        }

        public int CompareTo(object obj)
        {
            // Orders edges by cost ascending. An argument that is not an Edge throws
            // InvalidCastException.
            Edge other = (Edge)obj;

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
