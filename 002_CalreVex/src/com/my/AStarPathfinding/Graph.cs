/*
 * Holds the editable node list in a MonoBehaviour that also runs in edit mode, and keeps an IDPool
 * so new nodes get unused ids. Edge operations call Node in both directions, keeping links
 * symmetric. Edges store their targets by id, so Refresh relinks each edge to its Node, re-sorts
 * the edges and rebuilds the pool from the ids in use. Refresh runs from Awake, and from
 * ValidateGraph when that finds a broken link.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace com.my.AStarPathfinding
{
    [ExecuteInEditMode]
    public class Graph : MonoBehaviour
    {
        public List<Node> nodeList = new List<Node>();
        /// <summary>
        /// Unity does not serialize this private field, so Refresh rebuilds it from nodeList.
        /// </summary>
        private IDPool idPool = new IDPool();

        void Awake()
        {
            Refresh();
        }

        public int AddNewNode(Vector3 position)
        {
            // Once the pool is empty this returns -1 and no node is added.
            int id = idPool.GetID();
            if (id != -1)
            {
                Node newNode = new Node(id, position);
                nodeList.Add(newNode);

                return id;
            }

            return -1;
        }

        public void DeleteNode(Node needRemoved)
        {

            if (needRemoved != null)
            {
                int index = -1;

                // Removes, by id, every other node's edge to needRemoved. needRemoved must be in
                // nodeList, because this same pass finds the index that RemoveAt uses below.
                for (int i = 0; i < nodeList.Count; i++)
                {
                    if (nodeList[i].id != needRemoved.id)
                    {
                        nodeList[i].DeleteEdge(needRemoved);
                    }
                    else
                    {
                        index = i;
                    }
                }

                // The returned id goes to the pool's tail, so the next AddNewNode reuses it.
                idPool.AddID(needRemoved.id);
                nodeList.RemoveAt(index);
            }
        }

        public void DeleteAllNodes()
        {
            // A fresh pool makes ids 0 to 999 available again.
            idPool = new IDPool();
            nodeList.Clear();
        }

        public void CreateEdge(Node firstNode, Node secondNode)
        {
            if (firstNode != null && secondNode != null)
            {
                // Adds both directions. Node.CreateEdge skips a direction that already exists, so
                // repeating this call adds nothing.
                firstNode.CreateEdge(secondNode);
                secondNode.CreateEdge(firstNode);
            }
        }

        public void EditEdge(Node firstNode, Node secondNode, float cost)
        {
            if (firstNode != null && secondNode != null)
            {
                firstNode.EditEdge(secondNode, cost);
                secondNode.EditEdge(firstNode, cost);
            }
        }

        public void DeleteEdge(Node firstNode, Node secondNode)
        {
            if (firstNode != null && secondNode != null)
            {
                firstNode.DeleteEdge(secondNode);
                secondNode.DeleteEdge(firstNode);
            }
        }

        public void DeleteAllEdgesByNode(Node node)
        {
            if (node != null)
            {
                // Clears only this node's own edges. Edges that other nodes hold toward it remain,
                // unlike in DeleteNode.
                node.DeleteAllEdges();
            }
        }

        public void DeleteAllEdges()
        {
            for (int i = 0; i < nodeList.Count; i++)
            {
                nodeList[i].edges.Clear();
            }
        }

        public void AutoCalculateCost(bool isOverrideCost)
        {
            for (int i = 0; i < nodeList.Count; i++)
            {
                nodeList[i].AutoCalculateCost(isOverrideCost);
            }
        }

        public void Sort()
        {
            // Orders nodes by id through Node.CompareTo.
            nodeList.Sort();
        }

        public Node GetNode(int nodeID)
        {
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList[i].id == nodeID)
                {
                    return nodeList[i];
                }
            }

            return null;
        }

        public void PrintData(bool isDebug)
        {
            if (isDebug == true)
            {
                Debug.ClearDeveloperConsole();
                Debug.Log("Number nodes:" + nodeList.Count);

                for (int i = 0; i < nodeList.Count; i++)
                {
                    Debug.Log("NodeID: " + nodeList[i].id + ", Number Edges: " + nodeList[i].edges.Count);

                    for (int j = 0; j < nodeList[i].edges.Count; j++)
                    {
                        Debug.Log(nodeList[i].id + "-" + nodeList[i].edges[j].nextNodeID + ": " + nodeList[i].edges[j].cost);
                    }
                }
            }
        }

        //Because when graph data is created, next Node is null, pathfinding will not work properly
        public void Refresh()
        {
            idPool = new IDPool();
            for (int i = 0; i < nodeList.Count; i++)
            {
                for (int j = 0; j < nodeList[i].edges.Count; j++)
                {
                    // If nextNodeID matches no node, GetNode returns null and the edge stays
                    // unlinked.
                    nodeList[i].edges[j].RecreateEdge(GetNode(nodeList[i].edges[j].nextNodeID));
                }

                // Leaves the edges in descending cost order.
                nodeList[i].SortEdge();

                // Marks this id as taken so that AddNewNode will not hand it out again.
                idPool.RemoveID(nodeList[i].id);
            }
        }

        public void ValidateGraph()
        {
            // Runs a full Refresh at the first null list or unlinked edge it finds, then stops
            // checking.
            if (nodeList == null)
            {
                Refresh();
                return;
            }
            else
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    if (nodeList[i].edges == null)
                    {
                        Refresh();
                        return;
                    }
                    else
                    {
                        for (int j = 0; j < nodeList[i].edges.Count; j++)
                        {
                            if (nodeList[i].edges[j].NextNode == null)
                            {
                                Refresh();
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    public class GraphConstants
    {
        public const int NOT_FOUND = -1;
        public enum GRAPH_EDITOR_MODE { NODE, EDGE }
        public const float SPHERE_SIZE = .25f;

        /// <summary>
        /// These static fields are shared by all code rather than kept per Graph. Each starts at
        /// -1, the same value as NOT_FOUND.
        /// </summary>
        public static int firstNodeEdgeID = -1;
        public static int secondNodeEdgeID = -1;
        public static int selectedNodeID = -1;
        public static bool isShowGraphData = false;
    }
}
