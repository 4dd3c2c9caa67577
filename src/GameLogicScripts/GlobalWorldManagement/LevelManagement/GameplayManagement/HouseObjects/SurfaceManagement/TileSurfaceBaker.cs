/*
 * Samples a collider surface with a grid of parallel raycasts, turns it into a TileGrid of flat
 * tiles, and then marks which tiles have free space in front of them. CreateRawTileGrid builds the
 * tiles. GetGrid and the BakeTiles methods build them lazily, while UpdateBusyData reruns overlap
 * checks against the given layers on every bake. Both passes move the target's colliders to
 * another layer for the duration and restore them afterwards. Unity serialization keeps the tile
 * layout without busy flags, so busy flags come only from a bake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects.SurfaceManagement {
    public class TileSurfaceBaker : MonoBehaviour, ISerializationCallbackReceiver {
        /// <summary>
        /// One sample of the raycast grid: the hit point when the ray hit the target, otherwise the
        /// ray origin.
        /// </summary>
        private struct PointInfo {
            public readonly Vector3 Index;
            public readonly bool RaycastHit;

            public PointInfo(Vector3 index, bool isRaycastHit) {
                Index = index;
                RaycastHit = isRaycastHit;
            }
        }

        /// <summary>
        /// Axis the sample rays travel along; GetXAxis and GetZAxis derive the grid plane from it.
        /// </summary>
        private enum RaycastDirection {
            Forward = 0, Back,
            Left, Right,
            Down, Up
        }

        /// <summary>
        /// World-space box that is sampled; rays start on its face opposite the raycast direction.
        /// </summary>
        [SerializeField] private Bounds _bounds;
        [SerializeField] private Transform _target;
        /// <summary>
        /// Spacing between sample rays, which is also the tile size.
        /// </summary>
        [SerializeField] private float _step;
        /// <summary>
        /// Shift against the ray direction applied to every busy check; both BakeTiles overloads
        /// reset it to zero.
        /// </summary>
        [SerializeField] private float _bottomOffset;
        /// <summary>
        /// Extra depth on the side the rays come from: the raw grid lengthens the box that way by
        /// this much, and busy checks reach the same distance past the bounds.
        /// </summary>
        [SerializeField] private float _offset;
        [SerializeField] private bool _withChildren;
        [SerializeField] private RaycastDirection _raycastDirection;
        /// <summary>
        /// Tile layout kept by Unity serialization; filled in OnBeforeSerialize and turned back
        /// into _grid in OnAfterDeserialize.
        /// </summary>
        [HideInInspector][SerializeField] private TileGrid.TileGridSerializableNode _serializableNode;

        /// <summary>
        /// Null until deserialized or built by CreateRawTileGrid.
        /// </summary>
        private TileGrid _grid;

        #region public_methods

        /// <summary>
        /// Builds the raw grid only if none exists, so a changed step or offset does not alter the
        /// tile layout once a grid is present; busy flags are recomputed on every call.
        /// </summary>
        public TileGrid BakeTiles(int raycastLayers = Physics.DefaultRaycastLayers) {
            _bottomOffset = 0;
            if (_grid == null) {
                Debug.LogError("Not prebaked grid found on " + gameObject.name);
                CreateRawTileGrid();
            }
            UpdateBusyData(raycastLayers);
            return _grid;
        }

        /// <summary>
        /// Sets the depth used by both passes, then bakes as above.
        /// </summary>
        public TileGrid BakeTiles(float offset, int raycastLayers = Physics.DefaultRaycastLayers) {
            _bottomOffset = 0;
            _offset = offset;
            return BakeTiles(raycastLayers);
        }

        public TileGrid BakeTilesWithBottomOffset(float bottomOffset, float topOffset, int raycastLayers = Physics.DefaultRaycastLayers) {
            _bottomOffset = bottomOffset;
            _offset = topOffset;
            // Not through BakeTiles(int), which resets the bottom offset before the busy check.
            GetGrid();
            UpdateBusyData(raycastLayers);
            return _grid;
        }

        /// <summary>
        /// Lazily builds the grid; the error log flags that a serialized grid was expected but
        /// missing.
        /// </summary>
        public TileGrid GetGrid() {
            if (_grid == null) {
                Debug.LogError("Not prebaked grid found on " + gameObject.name);
                CreateRawTileGrid();
            }
            return _grid;
        }

        public Bounds GetBounds() {
            return _bounds;
        }

        public float GetStep() {
            return _step;
        }

        /// <summary>
        /// Maps the serialized enum to a world axis; the final return covers values outside the
        /// enum.
        /// </summary>
        public Vector3 GetRaycastDirection() {
            switch (_raycastDirection) {
                case RaycastDirection.Forward:
                    return Vector3.forward;
                case RaycastDirection.Back:
                    return Vector3.back;
                case RaycastDirection.Left:
                    return Vector3.left;
                case RaycastDirection.Right:
                    return Vector3.right;
                case RaycastDirection.Down:
                    return Vector3.down;
                case RaycastDirection.Up:
                    return Vector3.up;
            }
        
            return Vector3.forward;
        }
    
        /// <summary>
        /// In-plane X axis, perpendicular to the ray; with GetZAxis it spans the sampled plane, so
        /// Down gives right and forward, a horizontal grid.
        /// </summary>
        public Vector3 GetXAxis() {
            switch (_raycastDirection) {
                case RaycastDirection.Forward:
                    return Vector3.right;
                case RaycastDirection.Back:
                    return Vector3.left;
                case RaycastDirection.Left:
                    return Vector3.forward;
                case RaycastDirection.Right:
                    return Vector3.back;
                case RaycastDirection.Down:
                    return Vector3.right;
                case RaycastDirection.Up:
                    return Vector3.right;
            }
            return Vector3.right;
        }
    
        public Vector3 GetZAxis() {
            switch (_raycastDirection) {
                case RaycastDirection.Forward:
                    return Vector3.up;
                case RaycastDirection.Back:
                    return Vector3.up;
                case RaycastDirection.Left:
                    return Vector3.up;
                case RaycastDirection.Right:
                    return Vector3.up;
                case RaycastDirection.Down:
                    return Vector3.forward;
                case RaycastDirection.Up:
                    return Vector3.forward;
            }
            return Vector3.up;
        }

        /// <summary>
        /// Points against the ray, so adding it moves a point toward where the rays start.
        /// </summary>
        public Vector3 GetRaycastOffset() {
            return -GetRaycastDirection() * _offset;
        }

        public Vector3 GetBottomRaycastOffset() {
            return -GetRaycastDirection() * _bottomOffset;
        }

        #endregion

        #region private_methods

        /// <summary>
        /// Casts one ray per grid point against only the target's colliders, then makes one tile
        /// per square of four neighbouring points.
        /// </summary>
        private void CreateRawTileGrid() {
            var bounds = _bounds;

            var input = new List<PointInfo>();
            var output = new List<TileGrid.Tile>();
            var hits = new RaycastHit[1];

            var colliders = new List<Collider>();
            var dependencies = new Dictionary<Collider, int>();

            var dir = GetRaycastDirection();
            var xAxis = GetXAxis();
            var zAxis = GetZAxis();

            // Extends the box by _offset against the ray: for dir down, offset 2, center y 0 and
            // height 4, the center moves to y 1 and the height becomes 6, spanning -2 to 4.
            var mid = bounds.center;
            bounds.center -= dir * (_offset / 2.0f);
            bounds.size += GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts.GameHelper.AbsVector(dir * _offset);
            // Points per axis, fencepost style: width 3 and step 1 give 4 points and so 3 tiles.
            int xs = Mathf.FloorToInt(Vector3.Scale(xAxis, bounds.size).magnitude / _step) + 1;
            int zs = Mathf.FloorToInt(Vector3.Scale(zAxis, bounds.size).magnitude / _step) + 1;
            // Rays run the box's full depth along the ray axis.
            float dist = Vector3.Scale(dir, bounds.size).magnitude;

            // Counts fall below one only with values such as a negative step; the method then
            // returns without building a grid.
            if (xs < 1 || zs < 1) {
                return;
            }

            if (_withChildren) {
                colliders.AddRange(_target.GetComponentsInChildren<Collider>());
            } else {
                colliders.Add(_target.GetComponent<Collider>());
            }

            // Moves the target's colliders to layer 11 and remembers their layers, so the 1 << 11
            // mask below hits them and anything else already on that layer.
            foreach (var c in colliders) {
                if (c != null) {
                    GameObject g = c.gameObject;
                    dependencies[c] = g.layer;
                    g.layer = 11;
                }
            }

            // Shifts to the corner the three axes point away from, so rays start on the upstream
            // face and points advance along +xAxis and +zAxis; for dir down the start lies on the
            // top face.
            mid = mid - Vector3.Scale(dir, bounds.extents) - Vector3.Scale(xAxis, bounds.extents) - Vector3.Scale(zAxis, bounds.extents);

            for (int i = 0; i < xs; i++) {
                for (int j = 0; j < zs; j++) {
                    var orig = mid + xAxis * i * _step + zAxis * j * _step;
                    // Only the first hit is stored, since hits has length one.
                    int cnt = Physics.RaycastNonAlloc(orig, dir, hits, dist, 1 << 11,
                        QueryTriggerInteraction.Ignore);
                    // Row-major by i, so point (i, j) sits at i * zs + j.
                    input.Add(cnt > 0 ? new PointInfo(hits[0].point, true) : new PointInfo(orig, false));
                }
            }

            // A single row or column forms no square, so the grid gets no tiles; otherwise output
            // holds (xs - 1) * (zs - 1) tiles in i * (zs - 1) + j order.
            if (xs > 1 && zs > 1) {
                for (int i = 0; i < xs - 1; i++) {
                    for (int j = 0; j < zs - 1; j++) {
                        var a = input[i * zs + j];
                        var b = input[i * zs + j + 1];
                        var c = input[(i + 1) * zs + j];
                        var d = input[(i + 1) * zs + j + 1];
                        // Centered in the square at corner a's depth, which for a hit is the
                        // surface height.
                        var center = input[i * zs + j].Index + xAxis * _step / 2 + zAxis * _step / 2;
                        bool valid = false;
                        bool placeable = true;
                        // Absolute world coordinate along the ray axis; the four corners must
                        // agree within 0.001 for the square to count as flat.
                        float a_dist = Vector3.Scale(a.Index, dir).magnitude;
                        float b_dist = Vector3.Scale(b.Index, dir).magnitude;
                        float c_dist = Vector3.Scale(c.Index, dir).magnitude;
                        float d_dist = Vector3.Scale(d.Index, dir).magnitude;
                        bool invalid = Mathf.Abs(a_dist - b_dist) > 0.001f || Mathf.Abs(a_dist - c_dist) > 0.001f ||
                                       Mathf.Abs(a_dist - d_dist) > 0.001f;

                        // A tile is valid only when all four corners hit at the same depth. Valid
                        // tiles get false as the third Tile argument and invalid ones get true,
                        // the same pairing OnAfterDeserialize rebuilds from Valid alone.
                        if ( !invalid && a.RaycastHit && b.RaycastHit && c.RaycastHit && d.RaycastHit) {
                            valid = true;
                            placeable = false;
                        }

                        output.Add(new TileGrid.Tile(center, valid, placeable));
                    }
                }
            }

            // Restores the original layers; dependencies holds only the colliders that were moved.
            foreach (var c in colliders) {
                if (c != null && dependencies.ContainsKey(c)) {
                    c.gameObject.layer = dependencies[c];
                }
            }
            
            // Uses the unexpanded _bounds, with dir passed as the grid's second axis.
            _grid = new TileGrid(_bounds, xAxis, dir, zAxis, _step, output);
        }

        /// <summary>
        /// Marks valid tiles busy when something on raycastLayers fills the space between the tile
        /// and the limit plane. It tests one box per cluster, then per-tile capsules only for
        /// clusters that were not clear.
        /// </summary>
        private void UpdateBusyData(int raycastLayers) {
            if (_grid == null) {
                return;
            }

            // Capsule radius of half a tile; step 1 gives 0.5.
            float DistPadding = _step / 2;
            var dir = GetRaycastDirection();

            var colliders = new List<Collider>();
            var dependencies = new Dictionary<Collider, int>();
            if (_withChildren) {
                colliders.AddRange(_target.GetComponentsInChildren<Collider>());
            } else {
                colliders.Add(_target.GetComponent<Collider>());
            }

            // Layer 2 is Unity's Ignore Raycast layer, which Physics.DefaultRaycastLayers
            // excludes, so with the default mask the target's own colliders don't count as
            // obstacles.
            foreach (var c in colliders) {
                if (c != null) {
                    var g = c.gameObject;
                    dependencies[c] = g.layer;
                    g.layer = 2;
                }
            }

            var invalid = new List<int>();
            // Max corner pushed _offset against the ray; its coordinate along the ray axis is the
            // far limit of every check.
            var max = _bounds.center + _bounds.extents - dir * _offset;
            foreach (var cluster in _grid.CastClusters) {
                // raw.x and raw.y are the first tile along X and Z, and raw.z and raw.w are the
                // counts, as the index arithmetic uses them; with ZSize 5, raw (2, 1, 2, 3) covers
                // tiles 11, 12, 13, 16, 17 and 18.
                var raw = cluster.Cluster;
                // Half the cluster's footprint in world units.
                var half = (_grid.GetXAxis() * raw.z / 2 + _grid.GetZAxis() * raw.w / 2) * _grid.Step;
                // Gap from the cluster center to the limit, kept only along the grid's Y axis with
                // that axis reversed.
                var distance = Vector3.Scale(-_grid.GetYAxis(), GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts.GameHelper.AbsVector(max - cluster.Center));
                // Box centered midway between the cluster and the limit, covering the footprint
                // and that gap, shifted by the bottom offset; true means nothing overlapped.
                if (CheckBox(cluster.Center + distance / 2 + GetBottomRaycastOffset(), GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts.GameHelper.AbsVector(half) + GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts.GameHelper.AbsVector(distance / 2),
                    raycastLayers)) {
                    // Clear cluster: every valid tile in it is free, which clears any earlier busy
                    // flag.
                    for (int i = 0; i < raw.z; i++) {
                        for (int j = 0; j < raw.w; j++) {
                            var index = ((int) raw.x + i) * _grid.ZSize + (int) raw.y + j;
                            var t = _grid.Tiles[index];
                            if ( !t.Valid) {
                                continue;
                            }

                            t.Busy = false;
                            _grid.Tiles[index] = t;
                        }
                    }
                } else {
                    // Blocked cluster: queue its tiles for finer per-tile checks.
                    for (int i = 0; i < raw.z; i++) {
                        for (int j = 0; j < raw.w; j++) {
                            invalid.Add(((int) raw.x + i) * _grid.ZSize + (int) raw.y + j);
                        }
                    }
                }
            }

            if (invalid.Count > 0) {
                foreach (var t in invalid) {
                    var c = _grid.Tiles[t];

                    if ( !c.Valid) {
                        continue;
                    }

                    // End points sit DistPadding in from the surface and from the limit, so a
                    // capsule of radius DistPadding spans exactly from the tile surface to the
                    // limit plane.
                    var above = GetBottomRaycastOffset() + c.Center - dir * DistPadding;
                    var below = GetBottomRaycastOffset() + c.Center - Vector3.Scale(dir, GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts.GameHelper.AbsVector(max - c.Center)) +
                                dir * DistPadding;

                    // Busy when the capsule overlaps anything; with step 1 a capsule of radius 0.5
                    // fits the 1 by 1 tile.
                    c.Busy = !CheckCapsule(above, below, DistPadding, raycastLayers);
                    _grid.Tiles[t] = c;
                }
            }

            // Restores the layers changed above.
            foreach (var c in colliders) {
                if (c != null && dependencies.ContainsKey(c)) {
                    c.gameObject.layer = dependencies[c];
                }
            }
        }

        /// <summary>
        /// Both helpers invert Unity's overlap test, returning true when the space is empty; they
        /// ignore triggers, and the box is axis-aligned.
        /// </summary>
        private bool CheckCapsule(Vector3 above, Vector3 below, float radius, int raycastLayers = Physics.DefaultRaycastLayers) {
            return !Physics.CheckCapsule(above, below, radius, raycastLayers, QueryTriggerInteraction.Ignore);
        }

        private bool CheckBox(Vector3 center, Vector3 extents, int raycastLayers = Physics.DefaultRaycastLayers) {
            return !Physics.CheckBox(center, extents, Quaternion.identity, raycastLayers,
                QueryTriggerInteraction.Ignore);
        }
        #endregion

        #region ISerializationCallbackReceiver_implementation

        /// <summary>
        /// Does nothing without a grid, which leaves the previous node in place.
        /// </summary>
        public void OnBeforeSerialize() {
            if (_grid == null) {
                return;
            }

            if (_serializableNode == null) {
                _serializableNode = new TileGrid.TileGridSerializableNode();
            }
            if (_serializableNode.TileNodes == null) {
                _serializableNode.TileNodes = new List<TileGrid.TileGridSerializableNode.TileSerializableNode>();
            }
            // Cleared so repeated serialization doesn't append duplicate tiles.
            _serializableNode.TileNodes.Clear();

            _serializableNode.Step = _grid.Step;
            _serializableNode.XAxis = _grid.GetXAxis();
            _serializableNode.YAxis = _grid.GetYAxis();
            _serializableNode.ZAxis = _grid.GetZAxis();
            _serializableNode.Bounds = _grid.Bounds;
            // Busy is not stored, only each tile's center and Valid flag.
            foreach (var t in _grid.Tiles) {
                _serializableNode.TileNodes.Add(new TileGrid.TileGridSerializableNode.TileSerializableNode(t.Center, t.Valid));
            }
        }

        /// <summary>
        /// A null node clears _grid, so the next GetGrid rebuilds from physics.
        /// </summary>
        public void OnAfterDeserialize() {
            if (_serializableNode != null) {
                List<TileGrid.Tile> tiles = new List<TileGrid.Tile>();
                if (_serializableNode.TileNodes != null) {
                    foreach (var tileSerializableNode in _serializableNode.TileNodes) {
                        tiles.Add(new TileGrid.Tile(tileSerializableNode.Center, tileSerializableNode.Valid, !tileSerializableNode.Valid));
                    }   
                }
                
                _grid = new TileGrid(_serializableNode.Bounds, _serializableNode.XAxis, _serializableNode.YAxis, _serializableNode.ZAxis, _serializableNode.Step, tiles);
            } else {
                _grid = null;
            }
        }

        #endregion
    }
}
