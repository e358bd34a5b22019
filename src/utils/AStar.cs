/*
 * Searches for a route between two tiles across train tracks with A*. From each node it looks at
 * the six neighbouring tiles, keeps only those holding TrainTracks, and scores them by step count
 * plus a hex-style distance estimate. Open and closed nodes live in plain lists searched linearly
 * by row and column, and the open and closed counters are kept in step with them. Node objects
 * come from a static pool, and both exits from FindPath return the open and closed nodes and empty
 * those lists, so the next call starts with them empty. The result lists tiles from start to end,
 * or is null when the open list runs dry.
 */
using System.Collections.Generic;
using UnityEngine;
using meldenex.data.location;
using meldenex.industry;

namespace meldenex.utils
{
    public class AStar 
    {
        // nodes
        List<Node> openList;
        int open;
        List<Node> closedList;
        int closed;
        List<Node> neighboursList;
        /// <summary>
        /// Number of entries in neighboursList for the current expansion.
        /// </summary>
        int neighboors;
        Node start;
        Node end;

        Map map;

        public AStar(Map map)
        {
            this.map = map;
            openList = new List<Node>();
            closedList = new List<Node>();
            neighboursList = new List<Node>();
        }


        public List<Tile> FindPath(Tile startTile, Tile endTile)
        {
            // openList and closedList are not reset here; they rely on the previous call having
            // cleared them on exit.
            neighboors = 0;

            start = Node.Get(startTile);
            // end is compared only by row and column, so the goal is the first closed node at
            // endTile's coordinates.
            end = Node.Get(endTile);

            AddOpen(start);

            bool keepLooking = true;
            bool pathExists = true;

            while (keepLooking && pathExists != false)
            {
                // find the best node possible to continue evaluating
                Node nodeX = ExtractBestNodeFromOpenList();

                // if there's no more elements, stop here
                if (nodeX == null)
                {
                    pathExists = false;
                    break; // openlist is empty, so, no solution
                }

                // Closing happens before the goal check so GetFinalPath can find the goal in the
                // closed list.
                AddClosed(nodeX);

                if (NodeIsGoal(nodeX))
                {
                    // we arrived to the goal, so, let's stop and get the solution
                    keepLooking = false;
                }
                else
                {
                    // if Node is not the goal, let's obtain the neighbors of nodeX
                    // and store them in neighboorslist
                    ClearNeigboors();
                    AddNeighboors(nodeX);

                    // evaluate each neighbour
                    Node neighbour, promisingPath;

                    // Walks backwards so removing the current entry does not shift the entries
                    // still to visit.
                    for (int i = neighboors - 1; i >= 0; i--)
                    {
                        neighbour = neighboursList[i];

                        if (FindInCloseList(neighbour) != null) // if it's in closed list, discard it and skip
                            continue;

                        promisingPath = FindInOpenList(neighbour);

                        if (promisingPath == null) // first time visiting this Node, just add them to the open list
                        {
                            AddOpen(neighbour);
                            neighboursList.Remove(neighbour);
                            neighboors--;

                        }
                        else if (neighbour.G < promisingPath.G)
                        {  // we already visited this Node once, but this time the G is better. We must update the old one.
                            // Every step costs 1, so G is the step count; a shorter route
                            // reparents the open node to nodeX.
                            promisingPath.G = neighbour.G;
                            promisingPath.F = promisingPath.G + promisingPath.H;
                            promisingPath.parent = nodeX;
                        }

                    }
                }
            }

            if (pathExists)
            {
                // Reached only when the goal was closed, since an empty open list sets pathExists
                // false.
                return GetFinalPath();
            }
            else
            {
                Clear();
                return null;
            }
           
        }

        // HELPERS
        private void AddOpen(Node node)
        {
            // The Contains check guards the counter, so adding a node twice does not inflate open.
            if (!openList.Contains(node))
            {
                openList.Add(node);
                open++;
            }

        }

        private void RemoveOpen(Node node)
        {
            if (openList.Contains(node))
            {
                openList.Remove(node);
                open--;
            }
        }


        private void AddClosed(Node node)
        {
            if (!closedList.Contains(node))
            {
                closedList.Add(node);
                closed++;
            }
        }

        private void RemoveClosed(Node node)
        {
            if (closedList.Contains(node))
            {
                closedList.Remove(node);
                closed--;
            }
        }

        private void Clear()
        {
            for (int i = 0; i < open; i++)
            {
                // Returns every tracked node to the pool; Set also nulls tile and parent.
                Node.Set(openList[i]);
            }

            for (int i = 0; i < closed; i++)
            {
                Node.Set(closedList[i]);
            }

            open = 0;
            openList.Clear();
            closed = 0;
            closedList.Clear();
        }

        private List<Tile> GetFinalPath()
        {
            // retrace back from goal to start and report


            List<Tile> tiles = new List<Tile>();

            // get found node
            Node current = FindInCloseList(end);
            // Parent links run from goal to start; the start node's parent is null because Set
            // clears it on release and new nodes begin without one.
            while (current != null)
            {
                tiles.Add(current.tile);
                current = current.parent;
            }

            // Clear must come after the walk, because Set nulls each node's tile and parent.
            Clear();

            // Reversed to start-first order: a walk of C, B, A becomes A, B, C, with both
            // endpoints included.
            tiles.Reverse();

            return tiles;

        }

        Node ExtractBestNodeFromOpenList()
        {
            // find the shorter path in the open list
            float score = float.MaxValue;
            Node candidate, betterNode = null;

            for (int i = 0; i < open; i++)
            {
                candidate = openList[i];
                // The strict comparison keeps the earliest node when F values tie.
                if (candidate.F < score)
                {
                    score = candidate.F;
                    betterNode = candidate;
                }
            }

            if (betterNode != null)
            {
                RemoveOpen(betterNode);
            }

            return betterNode;
        }

        bool NodeIsGoal(Node node)
        {
            return (node.row == end.row && node.col == end.col);
        }

        void ClearNeigboors()
        {
            neighboursList.Clear();
            neighboors = 0;
        }

        void AddNeighboors(Node node)
        {

            Tile tile;
            for(int i = 0; i < 6; i++)
            {
                // Casts 0 to 5 to Direction to query each hex side; a null or same-tile result is
                // skipped.
                tile = map.Neighboor(node.tile, (data.Direction)(byte)i);
                if(tile!= null && tile != node.tile)
                {
                    // add only if it's a railroad
                    if (tile.hasBuilding && tile.building is TrainTracks)
                    {
                        // Only track tiles become neighbours, so the end tile must hold tracks to
                        // be reached unless it is the start tile.
                        neighboursList.Add(PrepareNewNodeFrom(node, tile));
                        neighboors++;
                    }
                }
            }
        }

        Node PrepareNewNodeFrom(Node prevNode, Tile tileB)
        {
            Node node = Node.Get(tileB);
            node.G = prevNode.G + 1;
            node.H = Heuristic(node);
            node.F = node.G + node.H;
            node.parent = prevNode;

            return node;
        }

        float Heuristic(Node node)
        {
            int dx = end.col - node.col;
            int dy = end.row - node.row;
            // The sum |dx|+|dy|+|dx-dy| is always even, so integer halving is exact; dx 3 and dy 1
            // give (3+1+2)/2 = 3.
            return (Mathf.Abs(dx) + Mathf.Abs(dy) + Mathf.Abs(dx - dy)) / 2;
        }

        Node FindInCloseList(Node node)
        {

            Node candidate;
            int i;
            for (i = 0; i < closed; i++)
            {
                candidate = closedList[i];
                // Matched by coordinates, since each discovery creates a separate Node for the
                // same tile.
                if (candidate.row == node.row && candidate.col == node.col)
                {
                    return candidate;
                }
            }

            return null;
        }

        Node FindInOpenList(Node node)
        {

            Node candidate;
            int i;
            for (i = 0; i < open; i++)
            {
                candidate = openList[i];
                if (candidate.row == node.row && candidate.col == node.col)
                {
                    return candidate;
                }
            }

            return null;
        }


    }

    /// <summary>
    /// Search node for one tile; G, H and F are reset by Setup on every Get.
    /// </summary>
    class Node
    {
        public int row;
        public int col;
        // cost from the start
        public float G;
        // cost to arrive to the goal
        public float H;
        // F = G + H;

        public float F;

        public Node parent;
        public Tile tile;


        void Setup(Tile tile)
        {
            if(tile == null)
            {
                Debug.Log("ERROR");
            }
            this.tile = tile;
            this.row = tile.coords.row;
            this.col = tile.coords.col;
            this.G = this.H = this.F = 0f;
        }

        /// <summary>
        /// Static pool shared by all AStar instances; Get takes from the front and Set appends.
        /// </summary>
        static List<Node> _pool = new List<Node>();

        public static Node Get(Tile tile)
        {
            Node node;
            if(_pool.Count > 0)
            {
                node = _pool[0];
                _pool.RemoveAt(0);
            }else
            {
                node = new Node();
            }

            node.Setup(tile);

            return node;
        }

        public static void Set(Node node)
        {
            node.parent = null;
            node.tile = null;

            // This check stops a node released twice from being handed out twice.
            if (!_pool.Contains(node))
            {
                _pool.Add(node);
            }
        }

    }
}
