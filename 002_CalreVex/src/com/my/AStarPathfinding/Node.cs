/*
 * A graph vertex holding an id, a position and its outgoing edges, with helpers to add, edit,
 * remove and look up edges and to fill edge costs from distances. Lookups for editing match
 * targets by id, while HaveChild and GetEdge match the exact Node instance, so those two need
 * edges relinked by Graph.Refresh. Nodes order by id.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

namespace com.my.AStarPathfinding
{
    [System.Serializable]
    public class Node : IComparable
    {
        public int id;
        public Vector3 position;
        public List<Edge> edges;

        public Node(int id, Vector3 position)
        {
            this.id = id;
            this.position = position;
            this.edges = new List<Edge>();
        }

        public void AutoCalculateCost(bool isOverrideCost)
        {
            // With isOverrideCost, every linked edge is recalculated; otherwise only edges whose
            // cost is still 0 are. Edges with no linked NextNode are skipped.
            for (int i = 0; i < this.edges.Count; i++)
            {
                if (this.edges[i].NextNode != null)
                {
                    if (isOverrideCost == true)
                    {
                        // FallDown and NoWay edges get cost 0 instead of a distance.
                        if (edges[i].ContainActionCode(PathFindingCode.FallDown) || edges[i].ContainActionCode(PathFindingCode.NoWay))
                        {
                            edges[i].cost = 0;
                        }
                        else
                        {
                            // Uses the straight-line distance rounded to two decimals: from
                            // (0,0,0) to (1,1,0) it is 1.41421..., stored as 1.41.
                            edges[i].cost = (this.position - edges[i].NextNode.position).magnitude;
                            edges[i].cost = (float)Math.Round(Mathf.Abs(edges[i].cost), 2);
                        }
                    }
                    else if (this.edges[i].cost == 0)
                    {
                        if (edges[i].ContainActionCode(PathFindingCode.FallDown) || edges[i].ContainActionCode(PathFindingCode.NoWay))
                        {
                            edges[i].cost = 0;
                        }
                        else
                        {
                            edges[i].cost = (this.position - edges[i].NextNode.position).magnitude;
                            edges[i].cost = (float)Math.Round(Mathf.Abs(edges[i].cost), 2);
                        }
                    }
                }
            }
        }

        public void CreateEdge(Node nextNode)
        {
            // An existing edge to the same id prevents a duplicate.
            if (GetEdgeIndex(nextNode) == GraphConstants.NOT_FOUND)
            {
                this.edges.Add(new Edge(nextNode));
            }
        }

        public void EditEdge(Node nextNode, float cost)
        {
            int index = GetEdgeIndex(nextNode);

            if (index != GraphConstants.NOT_FOUND)
            {
                this.edges[index].cost = cost;
            }
        }

        public void DeleteEdge(Node nextNode)
        {
            int index = GetEdgeIndex(nextNode);

            if (index != GraphConstants.NOT_FOUND)
            {
                this.edges.RemoveAt(index);
            }
        }

        public void DeleteAllEdges()
        {
            this.edges.Clear();
        }

        public void SortEdge()
        {
            // Sorts ascending and then reverses, so the most expensive edge comes first.
            this.edges.Sort();
            this.edges.Reverse();
        }

        public bool HaveChild(Node node)
        {
            for (int i = 0; i < edges.Count; i++)
            {
                // Compares references, so a different Node object with the same id does not count.
                if (edges[i].NextNode == node)
                {
                    return true;
                }
            }

            return false;
        }

        public Edge GetEdge(Node node)
        {
            for (int i = 0; i < edges.Count; i++)
            {
                if (edges[i].NextNode == node)
                {
                    return edges[i];
                }
            }

            return null;
        }

        private int GetEdgeIndex(Node nextNode)
        {
            for (int i = 0; i < this.edges.Count; i++)
            {
                // Every edge's NextNode must be linked for this check. Because of the second test,
                // a node passed as its own target never matches.
                if (this.edges[i].NextNode.id == nextNode.id && this.id != nextNode.id)
                {
                    return i;
                }
            }

            return GraphConstants.NOT_FOUND;
        }

        public int CompareTo(object obj)
        {
            // Orders nodes by id, as Graph.Sort uses it. An argument that is not a Node throws
            // InvalidCastException.
            Node other = (Node)obj;

            if (this.id == other.id)
            {
                return 0;
            }
            else if (this.id > other.id)
            {
                return 1;
            }
            return -1;
        }
    }
}
