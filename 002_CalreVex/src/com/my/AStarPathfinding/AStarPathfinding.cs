/*
 * Finds a route between two nodes by greedy depth-first search with backtracking. CalculatePath
 * expands one node: it orders the passable neighbours by edge cost plus distance to the goal and
 * pushes the unvisited ones onto findingNodes, leaving the cheapest on top. FindPath repeatedly
 * takes the top node, uses Backtrack to trim path back to a node linked to it, then extends path
 * and expands again. The first route reached in this order is returned; other routes are not
 * costed.
 */
using System.Collections.Generic;
using UnityEngine;
using Garbebex.Bug;

namespace com.my.AStarPathfinding
{
    public class AStarPathfinding
    {
        public static Graph graph = null;

        public static void Init(Graph data)
        {
            graph = data;
        }

        public static void FindPath(Node firstNode, Node lastNode, ref List<Node> path)
        {
            path.Clear();
            path.Add(firstNode);

            // Records every node ever pushed, so no node enters findingNodes twice during one
            // search.
            List<Node> alreadyFindNodes = new List<Node>();
            alreadyFindNodes.Add(firstNode);

            List<Node> findingNodes = new List<Node>();

            // Succeeds at once when lastNode is a direct, passable neighbour of firstNode, leaving
            // path as firstNode, lastNode.
            if (CalculatePath(firstNode, lastNode, ref path, alreadyFindNodes, findingNodes))
            {
                return;
            }
            else
            {
                Node currentNode = null;


                while (currentNode != lastNode)
                {
                    if (findingNodes.Count > 0)
                    {
                        // Peeks rather than pops. After expansion the node stays beneath its
                        // children and is removed later, once it is found in path.
                        currentNode = findingNodes[findingNodes.Count - 1];
                        if (path.Contains(currentNode))
                        {
                            findingNodes.RemoveAt(findingNodes.Count - 1);
                        }
                        else
                        {
                            // Trims path so that it ends at a node with an edge to currentNode.
                            // For path A, B, C and a currentNode linked from B, C is dropped and
                            // the result is A, B, currentNode.
                            if (Backtrack(path, currentNode))
                            {
                                path.Add(currentNode);

                                if (CalculatePath(currentNode, lastNode, ref path, alreadyFindNodes, findingNodes))
                                {
                                    break;
                                }
                            }
                            else
                            {
                                path.Clear();
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The stack ran out without reaching lastNode, so callers get an empty
                        // path. This also happens when either endpoint is null, because
                        // CalculatePath then pushes nothing.
                        path.Clear();
                        break;
                    }
                }
            }
        }

        private static bool CalculatePath(Node currentNode, Node lastNode, ref List<Node> path, List<Node> alreadyFindNodes, List<Node> findingNodes)
        {
            List<EstimatedCostNode> estimatedCostNodes = new List<EstimatedCostNode>();

            if (currentNode != null && lastNode != null && path != null && alreadyFindNodes != null && findingNodes != null)
            {
                for (int i = 0; i < currentNode.edges.Count; i++)
                {
                    // Edges flagged NoWay are skipped, so their target is never reached through
                    // this node.
                    if (currentNode.edges[i].ContainActionCode(PathFindingCode.NoWay) == false)
                    {
                        estimatedCostNodes.Add(new EstimatedCostNode(currentNode.edges[i].NextNode, currentNode.edges[i].cost, lastNode));
                    }
                }

                // Sorting ascending and then reversing leaves the cheapest estimate last, so it is
                // pushed last and taken first.
                estimatedCostNodes.Sort();
                estimatedCostNodes.Reverse();

                for (int i = 0; i < estimatedCostNodes.Count; i++)
                {
                    // The goal is never pushed. Meeting it ends the expansion at once, although
                    // costlier neighbours earlier in this list may already have been pushed.
                    if (estimatedCostNodes[i].currentNode != lastNode)
                    {
                        if (alreadyFindNodes.Contains(estimatedCostNodes[i].currentNode) == false)
                        {
                            findingNodes.Add(estimatedCostNodes[i].currentNode);
                            alreadyFindNodes.Add(estimatedCostNodes[i].currentNode);
                        }
                    }
                    else
                    {
                        path.Add(lastNode);
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool Backtrack(List<Node> path, Node child)
        {
            // HaveChild compares Node references and ignores action codes, so a NoWay edge still
            // counts as a link here.
            while (!path[path.Count - 1].HaveChild(child))
            {
                if (path.Count > 0)
                {
                    path.RemoveAt(path.Count - 1);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        public static void PrintData(List<Node> list)
        {
            if (list != null)
            {
                Debug.Log("Length: " + list.Count);
                for (int i = 0; i < list.Count; i++)
                {
                    Debug.Log(list[i].id);
                }
            }
            else
            {
                Debug.Log("List is empty!");
            }
        }
    }
}
