/*
 * Models a flat surface as a grid of square tiles laid along three given axes, and answers where
 * rectangular footprints fit on it. The constructor derives the grid size from the bounds and
 * step. It then precomputes, from each tile's Valid flag, the boundary tiles (the edges of the
 * valid region, per side) and coarse 5x5 cast clusters. Placement queries use each tile's Busy
 * flag instead: FindArea and FindAreaByBoundary first rebuild a cache of free and busy run lengths
 * along z, then test candidate rectangles against it. Tiles live in one list indexed x * ZSize +
 * z, and the index-based methods rely on that layout.
 */
using System;
using System.Collections.Generic;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects.SurfaceManagement
{
    public class TileGrid
    {
        public readonly Bounds Bounds;
        /// <summary>
        /// Tile counts along x and z. Each is the bounds extent along that axis divided by Step,
        /// rounded down, and Tiles needs at least XSize * ZSize entries.
        /// </summary>
        public readonly int XSize;
        public readonly int ZSize;
        public readonly float Step;
        /// <summary>
        /// Indexed x * ZSize + z. Tile is a struct, so changing a tile means reading it, editing
        /// the copy and writing it back.
        /// </summary>
        public readonly List<Tile> Tiles;
        public readonly List<BoundaryPoint> Boundary;
        public readonly List<CastCluster> CastClusters;

        /// <summary>
        /// Carries each tile's center and Valid flag along with the grid geometry, but not Busy.
        /// </summary>
        [Serializable]
        public class TileGridSerializableNode
        {
            public List<TileSerializableNode> TileNodes;
            public Bounds Bounds;
            public Vector3 XAxis;
            public Vector3 YAxis;
            public Vector3 ZAxis;
            public float Step;

            [Serializable]
            public class TileSerializableNode
            {
                public Vector3 Center;
                public bool Valid;

                public TileSerializableNode(Vector3 center, bool valid)
                {
                    Center = center;
                    Valid = valid;
                }
            }
        }

        public struct Tile
        {
            public Vector3 Center;
            public bool Valid;
            public bool Busy;

            public Tile(Vector3 center, bool valid, bool busy)
            {
                Center = center;
                Valid = valid;
                Busy = busy;
            }
        }

        public struct BoundaryPoint
        {
            public readonly int Index;
            /// <summary>
            /// Bit flags for the sides where this valid tile meets the grid edge or an invalid
            /// neighbour: 0b0010 is the -x side, 0b0100 the -z side, 0b1000 the +x side and 0b10000
            /// the +z side. Bit 0 is not set by this code.
            /// </summary>
            public int Directions;

            public BoundaryPoint(int index)
            {
                Index = index;
                Directions = 0b0000;
            }
        }
        
        public struct CastCluster
        {
            public readonly Vector3 Center;
            /// <summary>
            /// (x, z, xRange, zRange) of the block, in tile indices.
            /// </summary>
            public readonly Vector4 Cluster;

            public CastCluster(Vector3 center, Vector4 cluster)
            {
                Center = center;
                Cluster = cluster;
            }
        }

        public struct PlaceArea
        {
            /// <summary>
            /// Filled by FindAreaByBoundary as (x, z) of the boundary tile, then the signed width
            /// and height offsets (size minus one). The sign of each offset gives the side the
            /// rectangle extends toward from that tile.
            /// </summary>
            public Vector4 Area;
            public Vector3 Direction;

            public PlaceArea(Vector4 area, Vector3 direction)
            {
                Area = area;
                Direction = direction;
            }
        }

        /// <summary>
        /// One entry per tile, in the same layout as Tiles. UpdateCache fills it with signed run
        /// lengths of free or busy tiles.
        /// </summary>
        private readonly int[] _cache;
        private readonly Vector3 _xAxis;
        private readonly Vector3 _yAxis;
        private readonly Vector3 _zAxis;

        public TileGrid(Bounds bounds,
            Vector3 xAxis,
            Vector3 yAxis,
            Vector3 zAxis,
            float step,
            List<Tile> tiles)
        {
            Bounds = bounds;
            Step = step;

            _xAxis = xAxis;
            _yAxis = yAxis;
            _zAxis = zAxis;

            // Scale keeps the bounds component the axis points along. For example, an x axis of
            // (1,0,0), a bounds size of (3.2, 1, 2) and a step of 0.5 give XSize = floor(3.2 /
            // 0.5) = 6 and ZSize = floor(2 / 0.5) = 4.
            XSize = Mathf.FloorToInt(Vector3.Scale(_xAxis, Bounds.size).magnitude / Step);
            ZSize = Mathf.FloorToInt(Vector3.Scale(_zAxis, Bounds.size).magnitude / Step);

            Tiles = tiles;
            CastClusters = new List<CastCluster>();
            Boundary = new List<BoundaryPoint>();

            _cache = new int[XSize * ZSize];

            // Both calculations read Tiles, Boundary and CastClusters, so those must be assigned
            // first. Because they use Valid only, later Busy changes never alter their results.
            CalculateBoundary();
            CalculateCastClusters();
        }

        public float GetSurfaceArea()
        {
            int count = 0;
            foreach (Tile tile in Tiles)
            {
                if(tile.Valid)
                    count++;
            }

            // Example: a step of 0.5 with 10 valid tiles gives 0.25 * 10 = 2.5. Busy tiles count
            // toward the area; invalid ones do not.
            return Mathf.Pow(Step, 2) * count;
        }

        public Tile GetTile(int x, int z)
        {
            return Tiles[x * ZSize + z];
        }

        public Vector3 GetXAxis()
        {
            return _xAxis;
        }

        public Vector3 GetYAxis()
        {
            return _yAxis;
        }       
        
        public Vector3 GetZAxis()
        {
            return _zAxis;
        }

        public void ResetAllBusyTiles()
        {
            for (int i = 0; i < Tiles.Count; i++)
            {
                Tile tempTile = Tiles[i];
                // Only valid tiles are freed. An invalid tile keeps whatever Busy value it has.
                if (!tempTile.Valid) continue;
                tempTile.Busy = false;
                Tiles[i] = tempTile;
            }
        }

        /// <summary>
        /// For each boundary tile, tries a footprint with width along the edge and height away from
        /// it, once for each side flag the tile carries. Every fit is returned with a direction
        /// pointing into the surface.
        /// </summary>
        public List<PlaceArea> FindAreaByBoundary(int width, int height)
        {
            var areas = new List<PlaceArea>();

            UpdateCache();

            for (int i = 0; i < Boundary.Count; i++)
            {
                BoundaryPoint point = Boundary[i];

                int x = point.Index / ZSize;
                int z = point.Index % ZSize;

                // These are offsets from the anchor tile to the far corner: a 3 by 2 footprint
                // gives localW 2 and localH 1.
                int localW = width - 1;
                int localH = height - 1;

                // For an edge on the -z side, the rectangle grows toward +z, so each column
                // x..x+localW needs a free run longer than localH starting at z. Since a run never
                // passes the grid's last row, this also keeps z + localH inside the grid.
                if ((point.Directions & 0b0100) > 0 && x + localW < XSize)
                {
                    bool valid = true;
                    for (int j = 0; j <= localW; j++)
                    {
                        int temp = _cache[(x + j) * ZSize + z];
                        if (temp <= localH)
                        {
                            valid = false;
                            break;
                        }
                    }

                    if (valid)
                    {
                        areas.Add(new PlaceArea(new Vector4(x, z, localW, localH), _zAxis));
                    }
                }

                if ((point.Directions & 0b10000) > 0)
                {
                    // For an edge on the +z side, the rectangle ends at z, so the runs are checked
                    // from its lowest row, tempZ, upward.
                    int tempZ = z - localH;
                    if (tempZ >= 0 && x + localW < XSize)
                    {
                        bool valid = true;
                        for (int j = 0; j <= localW; j++)
                        {
                            int temp = _cache[(x + j) * ZSize + tempZ];
                            if (temp <= localH)
                            {
                                valid = false;
                                break;
                            }
                        }

                        if (valid)
                        {
                            areas.Add(new PlaceArea(new Vector4(x, z, localW, -localH), -_zAxis));
                        }
                    }
                }

                // Swaps localW and localH without a temporary, rotating the footprint for the x
                // sides. For example, localW 2 and localH 1 become localW 3 and localH 2, then
                // localW 1.
                localW += localH;
                localH = localW - localH;
                localW -= localH;

                // For an edge on the -x side, localW is now the depth along x and localH the
                // extent along z.
                if ((point.Directions & 0b0010) > 0 && x + localW < XSize)
                {
                    bool valid = true;
                    for (int j = 0; j <= localW; j++)
                    {
                        int temp = _cache[(x + j) * ZSize + z];
                        if (temp <= localH)
                        {
                            valid = false;
                            break;
                        }
                    }

                    if (valid)
                    {
                        areas.Add(new PlaceArea(new Vector4(x, z, localW, localH), _xAxis));
                    }
                }

                if ((point.Directions & 0b1000) > 0)
                {
                    int tempX = x - localW;
                    if (tempX >= 0)
                    {
                        bool valid = true;
                        for (int j = 0; j <= localW; j++)
                        {
                            int temp = _cache[(tempX + j) * ZSize + z];
                            if (temp <= localH)
                            {
                                valid = false;
                                break;
                            }
                        }

                        if (valid)
                        {
                            // Negative offsets mark that the rectangle lies toward -x of the
                            // anchor tile, just as -localH marked -z above.
                            areas.Add(new PlaceArea(new Vector4(x, z, -localW, localH), -_xAxis));
                        }
                    }
                }
            }

            return areas;
        }

        public List<Vector4> FindArea(int width, int height)
        {
            return FindArea(width, height, Vector2.zero, new Vector2(XSize, ZSize));
        }

        /// <summary>
        /// Returns every position in the region [start, end) where a width by height block of
        /// non-busy tiles fits, as (x, z, width, height) in grid indices; only Busy is tested. End
        /// must not exceed (XSize, ZSize), since the cache indices are not clamped.
        /// </summary>
        public List<Vector4> FindArea(int width, int height, Vector2 start, Vector2 end)
        {
            var areas = new List<Vector4>();

            int xStart = (int)start.x;
            int zStart = (int)start.y;
            int xEnd = (int)end.x;
            int zEnd = (int)end.y;

            int xLength = xEnd - xStart;
            int zLength = zEnd - zStart;

            if (xLength <= 0 || zLength <= 0 || xLength < width || zLength < height)
            {
                return areas;
            }

            UpdateCache();

            for (int x = 0; x <= xLength - width; x++)
            {
                for (int z = 0; z <= zLength - height; z++)
                {
                    int minEdgeLength = ZSize;
                    bool valid = true;

                    for (int i = 0; i < width; i++)
                    {
                        // A value of temp >= height means this column has at least height free
                        // tiles from this row upward.
                        int temp = _cache[(xStart + x + i) * ZSize + z + zStart];
                        if (temp < height)
                        {
                            valid = false;
                            break;
                        }

                        minEdgeLength = Mathf.Min(minEdgeLength, temp);
                    }

                    if (valid)
                    {
                        areas.Add(new Vector4(xStart + x, zStart + z, width, height));
                        // Once the narrowest column run is known, every upward shift up to
                        // minEdgeLength - height also fits without rechecking, clamped to the
                        // region. Example: a column with four free rows and height 2 has runs of 4
                        // at the first row, so z = 0, 1 and 2 are all added.
                        int maxQuadsHeight = Mathf.Min(minEdgeLength - height, zLength - height - z);

                        for (int i = 1; i <= maxQuadsHeight; i++)
                        {
                            int zPos = zStart + z + i;
                            areas.Add(new Vector4(xStart + x, zPos, width, height));
                        }

                        // Together with the loop's increment, this moves z to one past the row
                        // where the narrowest run ends. That row is busy or outside the grid in
                        // that column, so it cannot start a fit.
                        z += minEdgeLength;
                    }
                }
            }

            return areas;
        }

        /// <summary>
        /// Marks each valid tile that touches the grid edge or an invalid neighbour. The
        /// dictionary, keyed by tile index, merges all sides of a tile into one BoundaryPoint.
        /// </summary>
        private void CalculateBoundary()
        {
            Boundary.Clear();

            var dictionary = new Dictionary<int, BoundaryPoint>();
            for (int x = 0; x < XSize; x++)
                for (int z = 0; z < ZSize; z++)
                {
                    int indexThis = x * ZSize + z;
                    Tile tile = Tiles[indexThis];

                    if (tile.Valid)
                    {
                        if (x == 0)
                        {
                            AddDirectionToPoint(dictionary, indexThis, 0b0010);
                        }

                        if (z == 0)
                        {
                            AddDirectionToPoint(dictionary, indexThis, 0b0100);
                        }

                        if (x == XSize - 1)
                        {
                            AddDirectionToPoint(dictionary, indexThis, 0b1000);
                        }

                        if (z == ZSize - 1)
                        {
                            AddDirectionToPoint(dictionary, indexThis, 0b10000);
                        }
                    }

                    // Comparing with the lower-z neighbour (and below, the lower-x one) handles
                    // both tiles at once: whichever is valid gets the flag for the side facing the
                    // invalid one.
                    if (z > 0)
                    {
                        Tile tempTile = Tiles[indexThis - 1];
                        if (tile.Valid && !tempTile.Valid)
                        {
                            AddDirectionToPoint(dictionary, indexThis, 0b0100);
                        }
                        else if (!tile.Valid && tempTile.Valid)
                        {
                            AddDirectionToPoint(dictionary, indexThis - 1, 0b10000);
                        }
                    }

                    if (x > 0)
                    {
                        Tile tempTile = Tiles[(x - 1) * ZSize + z];
                        if (tile.Valid && !tempTile.Valid)
                        {
                            AddDirectionToPoint(dictionary, indexThis, 0b0010);
                        }
                        else if (!tile.Valid && tempTile.Valid)
                        {
                            AddDirectionToPoint(dictionary, (x - 1) * ZSize + z, 0b1000);
                        }
                    }
                }

            Boundary.AddRange(dictionary.Values);
        }

        /// <summary>
        /// Splits the grid into blocks of up to 5 by 5 tiles and adds one cluster for each block
        /// that has at least one valid tile; a block with none adds nothing. With XSize 12, blocks
        /// start at x 0, 5 and 10, with ranges 5, 5 and 2.
        /// </summary>
        private void CalculateCastClusters()
        {
            CastClusters.Clear();

            const int maxStepSize = 5;

            for (int x = 0; x < XSize; x += maxStepSize)
            {
                for (int z = 0; z < ZSize; z += maxStepSize)
                {
                    int xRange = Mathf.Min(XSize - x, maxStepSize);
                    int zRange = Mathf.Min(ZSize - z, maxStepSize);

                    bool validFound = false;

                    for (int i = 0; i < xRange && !validFound; i++)
                    {
                        for (int j = 0; j < zRange && !validFound; j++)
                        {
                            int index = (x + i) * ZSize + z + j;

                            Tile tile = Tiles[index];
                            if (!tile.Valid) continue;

                            // Setting this flag ends both loops, so a block yields a single
                            // cluster.
                            validFound = true;

                            // b moves from the block's first tile center to the block center:
                            // range / 2 * Step, minus half a tile. A 5-tile range with step 1
                            // gives 2.5 - 0.5 = 2, the middle tile.
                            Vector3 b = _xAxis * xRange / 2 * Step + _zAxis * zRange / 2 * Step -
                                        (_xAxis + _zAxis) * Step / 2;
                            // The absolute axis vectors act as component masks. The x and z
                            // components come from the block's corner tile, and the height
                            // component from the valid tile found.
                            Vector3 center =
                                Vector3.Scale(Tiles[x * ZSize + z].Center, GameHelper.AbsVector(_xAxis + _zAxis)) +
                                Vector3.Scale(tile.Center, GameHelper.AbsVector(_yAxis)) + b;

                            CastClusters.Add(new CastCluster(center, new Vector4(x, z, xRange, zRange)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// BoundaryPoint is a struct, so the point is read or created, its bits are ORed in, and it
        /// is stored back. Repeating a side leaves the flags unchanged.
        /// </summary>
        private void AddDirectionToPoint(IDictionary<int, BoundaryPoint> dictionary, int index, int value)
        {
            if (!dictionary.TryGetValue(index, out BoundaryPoint point))
                point = new BoundaryPoint(index);

            point.Directions |= value;
            dictionary[index] = point;
        }

        /// <summary>
        /// For each column, walks z from the top down and stores a signed run length: +n when this
        /// tile and the n - 1 tiles above it are free, and -n for a busy run. Example: Busy values
        /// [F, F, T, F] for z 0..3 give [2, 1, -1, 1].
        /// </summary>
        private void UpdateCache()
        {
            int tempX = 0;

            for (int i = XSize - 1; i >= 0; i--)
                for (int j = ZSize - 1; j >= 0; j--)
                {
                    bool result = Tiles[i * ZSize + j].Busy;

                    // The top row restarts the count, so a run never carries over from the
                    // previous column.
                    if (j == ZSize - 1)
                    {
                        tempX = !result ? 1 : -1;
                    }
                    else
                    {
                        if (result)
                        {
                            tempX = tempX >= 0 ? -1 : tempX - 1;
                        }
                        else
                        {
                            tempX = tempX <= 0 ? 1 : tempX + 1;
                        }
                    }

                    _cache[i * ZSize + j] = tempX;
                }
        }
    }
}
