/*
 * Extracts the outline of a triangle mesh as an ordered chain of vertex-index edges. GetEdges
 * turns each triangle into three directed edges, after mapping every vertex index to the lowest
 * index with an exactly equal position so duplicated vertices share one index. FindBoundary drops
 * each pair of opposite edges, which two triangles share, leaving the outline. SortEdges chains
 * the remaining edges so each End meets the next Start, and MergeEdges joins consecutive collinear
 * edges into a new list. FindBoundary and SortEdges change the list in place and return it, and
 * each step depends on the order produced by the one before.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects
{
    public static class EdgeHelpers
    {
        public struct Edge
        {
            public int Start;
            public int End;

            /// <summary>
            /// Offset of the triangle's first entry in the triangle array, so the second triangle
            /// gets 3, not 1.
            /// </summary>
            public int TriangleIndex;

            public Edge(int start, int end, int triangleIndex)
            {
                Start = start;
                End = end;
                TriangleIndex = triangleIndex;
            }
        }

        public static List<Edge> GetEdges(int[] meshTriangleIndexes, Vector3[] vertices)
        {
            List<Edge> edges = new List<Edge>();

            // The triangle array length must be a multiple of 3; otherwise i + 1 or i + 2 runs
            // past its end.
            for (int i = 0; i < meshTriangleIndexes.Length; i += 3)
            {
                var index1 = FindSameVerticesIndex(meshTriangleIndexes[i + 0], vertices);
                var index2 = FindSameVerticesIndex(meshTriangleIndexes[i + 1], vertices);
                var index3 = FindSameVerticesIndex(meshTriangleIndexes[i + 2], vertices);
                
                edges.Add(new Edge
                {
                    Start = index1,
                    End = index2,
                    TriangleIndex = i
                });
                edges.Add(new Edge
                {
                    Start = index2,
                    End = index3,
                    TriangleIndex = i
                });
                edges.Add(new Edge
                {
                    Start = index3,
                    End = index1,
                    TriangleIndex = i
                });
            }

            return edges;
        }

        /// <summary>
        /// Example: triangles 0,1,2 and 0,2,3 give (0,1),(1,2),(2,0),(0,2),(2,3),(3,0). Here (0,2)
        /// and (2,0) cancel, leaving (0,1),(1,2),(2,3),(3,0). Only exactly reversed pairs cancel,
        /// so a shared edge that both triangles walk in the same direction stays.
        /// </summary>
        public static List<Edge> FindBoundary(this List<Edge> edges)
        {
            for (int i = edges.Count - 1; i > 0; i--)
            {
                for (int j = i - 1; j >= 0; j--)
                {
                    var e1 = edges[i];
                    if (e1.Start == edges[j].End)
                    {
                        var e2 = edges[i];
                        if (e2.End == edges[j].Start)
                        {
                            edges.RemoveAt(i);
                            edges.RemoveAt(j);
                            // Both removals shift the list. With this decrement plus the loop's
                            // own, the next check lands on the entry that was at i - 1 and is now
                            // at i - 2.
                            i--;
                            break;
                        }
                    }
                }
            }

            return edges;
        }

        /// <summary>
        /// For each slot, finds the first later edge whose Start equals this edge's End and swaps
        /// it into the next slot. Example: (0,1),(2,3),(1,2),(3,0) becomes (0,1),(1,2),(2,3),(3,0).
        /// If no later edge continues the chain, the next slot is left unchanged.
        /// </summary>
        public static List<Edge> SortEdges(this List<Edge> edges)
        {
            for (int i = 0; i < (edges.Count - 2); i++)
            {
                var e1 = edges[i];
                for (int j = i + 1; j < edges.Count; j++)
                {
                    Edge e2 = edges[j];
                    if (e1.End == e2.Start)
                    {
                        if (j == (i + 1))
                        {
                            break;
                        }
                        else
                        {
                            edges[j] = edges[i + 1];
                            edges[i + 1] = e2;
                            break;
                        }
                    }
                }
            }
            return edges;
        }

        public static List<Edge> MergeEdges(this List<Edge> edges, Vector3[] vertices)
        {
            List<Edge> result = new List<Edge>();

            for (int i = 0; i < edges.Count; i++)
            {
                Edge e1 = edges[i];

                Vector3 e1Direction = vertices[e1.End] - vertices[e1.Start];
                if (i == (edges.Count - 1))
                {
                    result.Add(e1);
                }
                else
                {
                    for (int j = i + 1; j < edges.Count; j++)
                    {
                        Edge e2 = edges[j];
                        Vector3 e2Direction = vertices[e2.End] - vertices[e2.Start];
                        // Unity's Vector3 == compares approximately, so nearly parallel edges also
                        // merge. The merged edge keeps the first edge's Start and TriangleIndex,
                        // and i skips past each absorbed edge.
                        if ((e1.End == e2.Start) && (e1Direction.normalized == e2Direction.normalized))
                        {
                            e1.End = e2.End;
                            i++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    result.Add(e1);
                }
            }

            // Closes the loop. Example: if the result ends with (3,0) and starts with (0,1) in the
            // same direction, index 0 becomes (3,1) and the last entry is removed.
            if (result.Count > 1)
            {
                Edge last = result[result.Count - 1];
                Edge first = result[0];
                if (last.End == first.Start)
                {
                    Vector3 e1Dir = vertices[last.End] - vertices[last.Start];
                    Vector3 fDir = vertices[first.End] - vertices[first.Start];
                    if (e1Dir.normalized == fDir.normalized)
                    {
                        last.End = first.End;
                        result[0] = last;
                        result.RemoveAt(result.Count - 1);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Vector3.Equals compares components exactly, unlike ==, and the lowest matching index is
        /// returned. For vertices A, B, A, index 2 maps to 0.
        /// </summary>
        private static int FindSameVerticesIndex(int currentIndex, Vector3[] vertices)
        {
            var vertex = vertices[currentIndex];
            for (int i = 0; i < vertices.Length; i++)
            {
                if (vertices[i].Equals(vertex))
                {
                    return i;
                }
            }

            return currentIndex;
        }
    }
}
