/*
 * Builds a six-node grid with two-way edges, marks the listed pairs NoWay and every other edge
 * Walk, and checks that FindPath goes around blocked edges and returns an empty path when the goal
 * is cut off.
 */
using System.Collections.Generic;
using com.my.AStarPathfinding;
using UnityEngine;
using Xunit;

public class PathfindingTests
{
    // A 2x3 grid of walkable edges: 0-1-2 on top, 3-4-5 below.
    private static Node[] Grid(params (int a, int b)[] blocked)
    {
        var nodes = new Node[6];
        for (int i = 0; i < 6; i++) nodes[i] = new Node(i, new Vector3(i % 3, i / 3, 0));
        void Link(int a, int b)
        {
            nodes[a].CreateEdge(nodes[b]);
            nodes[b].CreateEdge(nodes[a]);
        }
        Link(0, 1); Link(1, 2); Link(3, 4); Link(4, 5); Link(0, 3); Link(1, 4); Link(2, 5);
        foreach (var n in nodes)
            foreach (var e in n.edges)
            {
                bool isBlocked = false;
                foreach (var (a, b) in blocked)
                    if ((n.id == a && e.nextNodeID == b) || (n.id == b && e.nextNodeID == a)) isBlocked = true;
                // Action codes are bit flags (1 shifted by the code's value). A listed pair blocks
                // both directions of its edge.
                e.actionCode = isBlocked ? 1 << (int)PathFindingCode.NoWay : 1 << (int)PathFindingCode.Walk;
            }
        // Each node's costs are computed once every edge has its action code.
        foreach (var n in nodes) n.AutoCalculateCost(true);
        return nodes;
    }

    [Fact]
    public void PathGoesAroundABlockedEdge()
    {
        var nodes = Grid((1, 2));
        var path = new List<Node>();
        AStarPathfinding.FindPath(nodes[0], nodes[2], ref path);
        Assert.Equal(nodes[0], path[0]);
        Assert.Equal(nodes[2], path[path.Count - 1]);
        for (int i = 1; i < path.Count; i++)
        {
            Assert.True(path[i - 1].HaveChild(path[i]));
            // Each step follows an existing edge that is not marked NoWay.
            Assert.False(path[i - 1].GetEdge(path[i]).ContainActionCode(PathFindingCode.NoWay));
        }
    }

    [Fact]
    public void NoPathWhereNoneExists()
    {
        // Blocking 1-2 and 2-5 leaves node 2 with no walkable edge, so it cannot be reached.
        var nodes = Grid((1, 2), (2, 5));
        var path = new List<Node>();
        AStarPathfinding.FindPath(nodes[0], nodes[2], ref path);
        Assert.Empty(path);
    }
}
