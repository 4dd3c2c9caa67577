/*
 * Builds and tracks the cleanable contents of one room: its wall, floor and ceiling surface
 * controllers, the dirt decals, wall holes and garbage on them, and the furniture spawned into it.
 * A room is set up in one of two ways. Initialize sets it up fresh, after which GenerateDirt and
 * SpawnFurnitureInRoom fill it at random. RestoreFromSaveModel rebuilds the same objects from
 * saved positions. Both paths end in InitializeMainData, which subscribes to house events and
 * collects the child interior placers that furniture placement needs. Random placement works on
 * tile grids baked from each surface and re-bakes after each object so later ones avoid it.
 */
using System.Collections;
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects.SurfaceManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.InteriorPlacerItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WallFurnitureItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.ObjectPooling;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using GameLogicScripts.GameVisualManagement.Decals;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects
{
    public class RoomController : MonoBehaviour, ISubscriber
    {
        #region Consts

        /// <summary>
        /// Dirt decals per unit of surface area reported by the baked grid, scaled by the dirt
        /// coefficient; for an area of 20 and a coefficient of 0.5, GenerateDirtOnMesh aims for
        /// FloorToInt(20 * 0.4 * 0.5) = 4 spots.
        /// </summary>
        private const float MaxDirtPerSquare = 0.40f;
        /// <summary>
        /// Garbage heaps per unit of floor area; the count is rounded up, so CeilToInt(20 * 0.09 *
        /// 0.5) = CeilToInt(0.9) = 1 heap.
        /// </summary>
        private const float MaxGarbagePerSquare = 0.09f;
        /// <summary>
        /// Loose physics garbage per unit of floor area, rounded down and then raised to at least
        /// one; GenerateDirtOnMesh also uses this value as the lower bound of a dirt decal's random
        /// scale.
        /// </summary>
        private const float MaxPhysicsGarbagePerSquare = 0.8f;

        #endregion

        #region Inspector variables

        /// <summary>
        /// Written into a newly created save model and handed to every dirt spot and garbage object
        /// this room creates or restores.
        /// </summary>
        public string UniqueId;

        /// <summary>
        /// Surface controllers assigned in the Inspector; their UniqueId values key the saved
        /// surface state, dirt spots and holes during restore and SetSurfaceState.
        /// </summary>
        public List<WallController> Walls;
        public List<FloorController> Floors;
        public List<CeilingController> Ceilings;

        #endregion

        #region Service variables

        /// <summary>
        /// Either the instance passed to RestoreFromSaveModel or one created lazily by
        /// GetSaveModel; GetSaveModel refills this same object and returns it, so callers hold the
        /// live model rather than a snapshot.
        /// </summary>
        private RoomSaveModel _saveModel;
        /// <summary>
        /// Dirt spots currently in the room; filled by GenerateDirtOnMesh and CreateDirtySpot,
        /// trimmed by "DestroyDirtySpot" messages, and read by GetSaveModel and the dirt counter.
        /// </summary>
        private readonly List<DirtySpotInteractive> _allDirtySpots = new List<DirtySpotInteractive>();

        /// <summary>
        /// Holes across all walls, filled by CreateWallHolesIfNeeded and CreateWallHoles and
        /// trimmed by "HoleDestroy" messages; only ManualDestory clears this list.
        /// </summary>
        private readonly List<BrickHoleInteractive> _allHoles = new List<BrickHoleInteractive>();

        /// <summary>
        /// Garbage heaps and loose physics garbage, filled on generation and restore and trimmed by
        /// "DestroyGarbage" messages.
        /// </summary>
        private readonly List<GarbageInteractive> _allGarbages = new List<GarbageInteractive>();

        /// <summary>
        /// Null until InitializeMainData runs, so PlacePlacerFurniture and the default door and
        /// window pass in RestoreFromSaveModel need Initialize or RestoreFromSaveModel to have run
        /// first.
        /// </summary>
        private List<InteriorPlacer> _inRoomPlacers;

        #endregion

        /// <summary>
        /// Replaces missing Inspector lists with empty ones, so the surface loops here and the
        /// Count reads in GenerateDirt and the comfort average meet an empty list instead of null.
        /// </summary>
        private void Awake()
        {
            if (Walls == null)
            {
                Walls = new List<WallController>();
            }

            if (Floors == null)
            {
                Floors = new List<FloorController>();
            }

            if (Ceilings == null)
            {
                Ceilings = new List<CeilingController>();
            }
        }

        /// <summary>
        /// Fresh setup without saved state: empties dirt and garbage tracking, initializes each
        /// surface and then links it back to this room, and finally subscribes and gathers placers.
        /// </summary>
        public void Initialize()
        {
            _allDirtySpots.Clear();
            _allGarbages.Clear();

            foreach (var wallController in Walls)
            {
                wallController.Initialize();
                wallController.SetParentRoom(this);
            }

            foreach (var floorController in Floors)
            {
                floorController.Initialize();
                floorController.SetParentRoom(this);
            }

            foreach (var ceilingController in Ceilings)
            {
                ceilingController.Initialize();
                ceilingController.SetParentRoom(this);
            }
            
            InitializeMainData();
        }

        /// <summary>
        /// Rebuilds the room from a save model. Surfaces are matched to saved data by UniqueId, and
        /// a surface with no entry is initialized fresh. When two entries share an id, the later
        /// one wins. Dirt spots are then recreated on walls and floors only, holes on walls only,
        /// and garbage for every saved entry. Saved dirt or holes whose SurfaceId matches none of
        /// those surfaces are not recreated.
        /// </summary>
        public void RestoreFromSaveModel(RoomSaveModel saveModel)
        {
            _saveModel = saveModel;

            var wallSaveModels = new Dictionary<string, WallSaveModel>();
            foreach (var wallSaveModel in _saveModel.WallSaveModels)
            {
                wallSaveModels[wallSaveModel.UniqueId] = wallSaveModel;
            }

            foreach (var wallController in Walls)
            {
                if (wallSaveModels.ContainsKey(wallController.UniqueId))
                {
                    wallController.RestoreFromSaveModel(wallSaveModels[wallController.UniqueId]);
                }
                else
                {
                    wallController.Initialize();
                }

                // The parent link is set whichever branch ran above.
                wallController.SetParentRoom(this);
            }

            var floorSaveModels = new Dictionary<string, FloorSaveModel>();
            foreach (var wallSaveModel in _saveModel.FloorSaveModels)
            {
                floorSaveModels[wallSaveModel.UniqueId] = wallSaveModel;
            }

            foreach (var floorController in Floors)
            {
                if (floorSaveModels.ContainsKey(floorController.UniqueId))
                {
                    floorController.RestoreFromSaveModel(floorSaveModels[floorController.UniqueId]);
                }
                else
                {
                    floorController.Initialize();
                }

                floorController.SetParentRoom(this);
            }
            
            var ceilingSaveModels = new Dictionary<string, CeilingSaveModel>();
            foreach (var wallSaveModel in _saveModel.CeilingSaveModels)
            {
                ceilingSaveModels[wallSaveModel.UniqueId] = wallSaveModel;
            }

            foreach (var ceilingController in Ceilings)
            {
                if (ceilingSaveModels.ContainsKey(ceilingController.UniqueId))
                {
                    ceilingController.RestoreFromSaveModel(ceilingSaveModels[ceilingController.UniqueId]);
                }
                else
                {
                    ceilingController.Initialize();
                }
                
                ceilingController.SetParentRoom(this);
            }
            
            // Dirt entries are grouped into a list per surface id, since one surface can carry
            // many spots, unlike the one-to-one surface lookups above.
            var dirtySpotSaveModels = new Dictionary<string, List<DirtySpotSaveModel>>();
            foreach (var dirtySpotSaveModel in _saveModel.DirtySpotSaveModels)
            {
                if (!dirtySpotSaveModels.ContainsKey(dirtySpotSaveModel.SurfaceId))
                {
                    dirtySpotSaveModels[dirtySpotSaveModel.SurfaceId] = new List<DirtySpotSaveModel>();
                }
                dirtySpotSaveModels[dirtySpotSaveModel.SurfaceId].Add(dirtySpotSaveModel);
            }

            foreach (var wallController in Walls)
            {
                if (dirtySpotSaveModels.ContainsKey(wallController.UniqueId))
                {
                    var dirtSpotModels = dirtySpotSaveModels[wallController.UniqueId];
                    for (var j = 0; j < dirtSpotModels.Count; ++j)
                    {
                        // Each saved spot is projected onto this wall's own mesh.
                        CreateDirtySpot(dirtSpotModels[j], wallController.InteractiveSurface.MeshFilter);
                    }
                }
            }

            foreach (var floorController in Floors)
            {
                if (dirtySpotSaveModels.ContainsKey(floorController.UniqueId))
                {
                    var dirtSpotModels = dirtySpotSaveModels[floorController.UniqueId];
                    for (var j = 0; j < dirtSpotModels.Count; ++j)
                    {
                        CreateDirtySpot(dirtSpotModels[j], floorController.InteractiveSurface.MeshFilter);
                    }
                }
            }

            var holesSaveModels = new Dictionary<string, List<BrickHoleSaveModel>>();
            foreach (var wallHoleSaveModel in _saveModel.HolesSaveModels)
            {
                if (!holesSaveModels.ContainsKey(wallHoleSaveModel.SurfaceId))
                {
                    holesSaveModels[wallHoleSaveModel.SurfaceId] = new List<BrickHoleSaveModel>();
                }

                holesSaveModels[wallHoleSaveModel.SurfaceId].Add(wallHoleSaveModel);
            }

            foreach (var wallController in Walls)
            {
                if (holesSaveModels.ContainsKey(wallController.UniqueId))
                {
                    var wallHoleModel = holesSaveModels[wallController.UniqueId];
                    // All holes of one wall go in one call because CreateWallHoles hands the whole
                    // list to the surface at once.
                    CreateWallHoles(wallHoleModel, wallController.InteractiveSurface);
                }
            }

            // Garbage is not tied to a surface, so every saved entry is recreated under the room
            // itself.
            foreach (var garbageSaveModel in _saveModel.GarbageSaveModels)
            {
                CreateGarbage(garbageSaveModel);
            }

            // Placers are gathered only now, and the default door and window pass below reads
            // them.
            InitializeMainData();

            // GetSaveModel always sets this flag, so the pass runs only for a model that never
            // went through it; placers that already hold an item are skipped.
            if (!_saveModel.DoorsAndWindowsSpawned)
            {
                foreach (var interiorPlacer in _inRoomPlacers)
                {
                    if (!interiorPlacer.IsFree())
                    {
                        continue;
                    }
                    
                    // Placer types map to fixed item ids; a placer whose type matches none of
                    // these four stays empty.
                    if (interiorPlacer.PlacerType == "single_door")
                    {
                        interiorPlacer.PlaceItemHere(ItemBasePool.Instance.GetItem("single_door_7"), true, true);
                    }
                    else if (interiorPlacer.PlacerType == "small_window")
                    {
                        interiorPlacer.PlaceItemHere(ItemBasePool.Instance.GetItem("single_window_1"), true, true);
                    }
                    else if (interiorPlacer.PlacerType == "window")
                    {
                        interiorPlacer.PlaceItemHere(ItemBasePool.Instance.GetItem("window_double_1"), true, true);
                    }
                    else if (interiorPlacer.PlacerType == "double_door")
                    {
                        interiorPlacer.PlaceItemHere(ItemBasePool.Instance.GetItem("double_door_1"), true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Shared tail of both setup paths: subscribes to HouseEvents and replaces the placer list
        /// with the InteriorPlacer components now under this room, telling each that this room is
        /// its parent.
        /// </summary>
        private void InitializeMainData()
        {
            SubscribeToTopics();
            _inRoomPlacers = new List<InteriorPlacer>(GetComponentsInChildren<InteriorPlacer>());
            
            foreach (var inRoomPlacer in _inRoomPlacers)
            {
                inRoomPlacer.SetParentRoom(this);
            }
        }

        /// <summary>
        /// Serializes the room into the save model, creating one carrying this room's UniqueId on
        /// first use. Every list is cleared and rebuilt from the live surfaces and tracking lists,
        /// so destroyed objects drop out. Setting DoorsAndWindowsSpawned keeps a later restore from
        /// placing default openings again.
        /// </summary>
        public RoomSaveModel GetSaveModel()
        {
            if (_saveModel == null)
            {
                _saveModel = new RoomSaveModel(null);
                _saveModel.RoomUniqueId = UniqueId;
            }

            _saveModel.WallSaveModels.Clear();
            for (var i = 0; i < Walls.Count; ++i)
            {
                _saveModel.WallSaveModels.Add(Walls[i].GetSaveModel());
            }

            _saveModel.FloorSaveModels.Clear();
            for (var i = 0; i < Floors.Count; ++i)
            {
                _saveModel.FloorSaveModels.Add(Floors[i].GetSaveModel());
            }
            
            _saveModel.CeilingSaveModels.Clear();
            for (var i = 0; i < Ceilings.Count; ++i)
            {
                _saveModel.CeilingSaveModels.Add(Ceilings[i].GetSaveModel());
            }

            _saveModel.DirtySpotSaveModels.Clear();
            for (var i = 0; i < _allDirtySpots.Count; ++i)
            {
                _saveModel.DirtySpotSaveModels.Add(_allDirtySpots[i].GetSaveModel());
            }

            _saveModel.HolesSaveModels.Clear();
            for (var i = 0; i < _allHoles.Count; ++i)
            {
                _saveModel.HolesSaveModels.Add(_allHoles[i].GetSaveModel());
            }

            _saveModel.GarbageSaveModels.Clear();
            for (var i = 0; i < _allGarbages.Count; ++i)
            {
                _saveModel.GarbageSaveModels.Add(_allGarbages[i].GetSaveModel());
            }

            _saveModel.DoorsAndWindowsSpawned = true;

            return _saveModel;
        }

        /// <summary>
        /// Unsubscribes from HouseEvents and empties the three tracking lists; this method does not
        /// destroy the objects those lists held.
        /// </summary>
        public void ManualDestory()
        {
            UnsubscribeFromTopics();
            _allGarbages.Clear();
            _allDirtySpots.Clear();
            _allHoles.Clear();
        }

        /// <summary>
        /// Turns a map of item id to count into three item lists by controller type, adding the
        /// item once per count, so an id with count 3 yields three entries and a count of zero or
        /// less yields none. Unknown ids are logged and skipped, and other controller types are
        /// ignored. Placer items are placed first, then floor furniture, then wall furniture.
        /// </summary>
        public void SpawnFurnitureInRoom(Dictionary<string, int> spawnData, bool isWorkLocation)
        {
            var floorItems = new List<ItemBase>();
            var wallItems = new List<ItemBase>();
            var interactivePlacersItems = new List<ItemBase>();

            foreach (var keyValuePair in spawnData)
            {
                var item = ItemBasePool.Instance.GetItem(keyValuePair.Key);

                if (item == ItemBase.ItemBaseNull)
                {
                    Debug.LogError("Invalid item to spawn: " + keyValuePair.Key);
                    continue;
                }

                if (item.BaseProperties.ItemControllerType == "furniture_item_controller")
                {
                    for (var j = 0; j < keyValuePair.Value; ++j)
                    {
                        floorItems.Add(item);
                    }
                }
                else if (item.BaseProperties.ItemControllerType == "wall_furniture_item_controller")
                {
                    for (var j = 0; j < keyValuePair.Value; ++j)
                    {
                        wallItems.Add(item);
                    }
                }
                else if (item.BaseProperties.ItemControllerType == "interior_placer_item_controller")
                {
                    for (var j = 0; j < keyValuePair.Value; ++j)
                    {
                        interactivePlacersItems.Add(item);
                    }
                }
            }

            if (interactivePlacersItems.Count > 0)
            {
                PlacePlacerFurniture(interactivePlacersItems, isWorkLocation);
            }
            
            if (floorItems.Count > 0)
            {
                PlaceFurniture(floorItems, isWorkLocation);
            }

            if (wallItems.Count > 0)
            {
                PlaceWallFurniture(wallItems, isWorkLocation);
            }
        }

        /// <summary>
        /// Fills the room at random after clearing tracked dirt and garbage. Each wall gets dirt
        /// decals and, when allowed, a chance of holes. Each floor gets dirt and garbage heaps.
        /// Loose physics garbage then uses only the first floor and first ceiling and is skipped
        /// when either list is empty. Dirt and holes scale with dirtyCoefficient, garbage with
        /// garbageCoefficient. A coroutine announces "RoomInitialized" two seconds later.
        /// </summary>
        public void GenerateDirt(string garbageType, float dirtyCoefficient, float garbageCoefficient, bool canSpawnWallHoles)
        {
            _allDirtySpots.Clear();
            _allGarbages.Clear();

            foreach (var wallController in Walls)
            {
                GenerateDirtOnMesh(wallController.UniqueId, wallController.InteractiveSurface.TileSurfaceBaker,
                    wallController.InteractiveSurface.MeshFilter, dirtyCoefficient);
                
                if (canSpawnWallHoles)
                {
                    CreateWallHolesIfNeeded(wallController.InteractiveSurface, wallController.UniqueId, 
                        wallController.InteractiveSurface.TileSurfaceBaker, dirtyCoefficient);
                }
            }

            foreach (var floorController in Floors)
            {
                GenerateDirtOnMesh(floorController.UniqueId, floorController.InteractiveSurface.TileSurfaceBaker,
                    floorController.InteractiveSurface.MeshFilter, dirtyCoefficient);
                
                // garbageCoefficient arrives here as the method's dirtyCoefficient parameter.
                GenerateGarbageOnFloor(floorController.InteractiveSurface.TileSurfaceBaker, garbageCoefficient);
            }

            if (Floors.Count > 0 && Ceilings.Count > 0)
            {
                SpawnPhysicsGarbage(Floors[0], Ceilings[0], garbageCoefficient, garbageType);
            }
            
            StartCoroutine(SendSaveEventAfterDelay());
        }

        /// <summary>
        /// Applies a surface item to the first wall, floor or ceiling, searched in that order,
        /// whose UniqueId equals surfaceId; an unknown id changes nothing.
        /// </summary>
        public void SetSurfaceState(string surfaceId, ItemBase surfaceItem)
        {
            foreach (var wallController in Walls)
            {
                if (wallController.UniqueId == surfaceId)
                {
                    wallController.InteractiveSurface.SetState(surfaceItem, false);
                    return;
                }
            }
            
            foreach (var floorController in Floors)
            {
                if (floorController.UniqueId == surfaceId)
                {
                    floorController.InteractiveSurface.SetState(surfaceItem, false);
                    return;
                }
            }

            foreach (var ceilingController in Ceilings)
            {
                if (ceilingController.UniqueId == surfaceId)
                {
                    ceilingController.InteractiveSurface.SetState(surfaceItem, false);
                    return;
                }
            }
        }

        /// <summary>
        /// The three counters read the tracking lists, so they drop as destroy messages arrive.
        /// </summary>
        public int GetGarbageCountInThisRoom()
        {
            return _allGarbages.Count;
        }

        public int GetDirtySpotsCountInThisRoom()
        {
            return _allDirtySpots.Count;
        }

        public int GetWallHolesCounInThisRoom()
        {
            return _allHoles.Count;
        }

        /// <summary>
        /// Averages the ComfortCoefficient of applied items over all surfaces. A surface without an
        /// applied item is logged by name and adds nothing, but it still counts in the divisor:
        /// walls at 0.5 and 0.5, a floor at 1.0 and a bare ceiling give 2.0 / 4 = 0.5.
        /// </summary>
        public float GetSurfaceItemsComfort()
        {
            var commonComfort = 0f;

            foreach (var wallController in Walls)
            {
                if (wallController.InteractiveSurface.AppliedItem == ItemBase.ItemBaseNull)
                {
                    Debug.LogWarning(wallController.gameObject.name);
                    continue;
                }
                
                commonComfort += wallController.InteractiveSurface.AppliedItem.BaseProperties.ComfortCoefficient;
            }

            foreach (var floorController in Floors)
            {
                if (floorController.InteractiveSurface.AppliedItem == ItemBase.ItemBaseNull)
                {
                    Debug.LogWarning(floorController.gameObject.name);
                    continue;
                }
                
                commonComfort += floorController.InteractiveSurface.AppliedItem.BaseProperties.ComfortCoefficient;
            }

            foreach (var ceilingController in Ceilings)
            {
                if (ceilingController.InteractiveSurface.AppliedItem == ItemBase.ItemBaseNull)
                {
                    Debug.LogWarning(ceilingController.gameObject.name);
                    continue;
                }
                
                commonComfort += ceilingController.InteractiveSurface.AppliedItem.BaseProperties.ComfortCoefficient;
            }

            commonComfort /= (Walls.Count + Floors.Count + Ceilings.Count);

            return commonComfort;
        }

        /// <summary>
        /// Waits two seconds of scaled game time, then publishes "RoomInitialized" on HouseEvents
        /// with no payload.
        /// </summary>
        private IEnumerator SendSaveEventAfterDelay()
        {
            yield return new WaitForSeconds(2f);
            EventBus.Instance.Publish(Topic.HouseEvents,
                new BaseEventBusMessage(Topic.HouseEvents, "RoomInitialized", null));
        }

        /// <summary>
        /// Places garbage heaps on one floor's grid. Nothing is placed when the coefficient is zero
        /// or negative or the baker is missing. Each heap needs a free square 1.5 units on a side;
        /// with a grid Step of 0.25 that is CeilToInt(6) = 6 cells.
        /// </summary>
        private void GenerateGarbageOnFloor(TileSurfaceBaker tileSurfaceBaker, float dirtyCoefficient)
        {
            if (dirtyCoefficient <= 0f)
            {
                return;
            }

            if (tileSurfaceBaker == null)
            {
                Debug.LogError("Can't find TileSurfaceBaker on floor");
                return;
            }

            var cellsGrid = tileSurfaceBaker.BakeTiles(0.25f, -3077);
            var garbageCount = Mathf.CeilToInt(cellsGrid.GetSurfaceArea() * MaxGarbagePerSquare * dirtyCoefficient);
            var requiredArea = Mathf.CeilToInt(1.5f / cellsGrid.Step);
            var garbageAreas = cellsGrid.FindArea(requiredArea, requiredArea);

            // The grid is re-baked after each heap, so the next one looks for a free area anew.
            for (var i = 0; i < garbageCount; ++i)
            {
                // Once no free area remains, the remaining iterations still run but place nothing,
                // since the grid is only re-baked after a placement.
                if (garbageAreas.Count > 0)
                {
                    // A random candidate area is chosen, and its middle tile is indexed at x + z /
                    // 2 and y + w / 2, so an area (4, 2, 6, 6) gives tile (7, 5).
                    var placementPoint = garbageAreas[Random.Range(0, garbageAreas.Count)];
                    var garbageHeap = AssetResourcesManager.InstantiateFromReferenceScaleSaving("GarbageHeapPrefab", tileSurfaceBaker.gameObject);
                    var transform = garbageHeap.transform;
                    var tile = cellsGrid.GetTile((int)(placementPoint.x + placementPoint.z / 2), (int)(placementPoint.y + placementPoint.w / 2));
                    
                    transform.position = tile.Center;
                    // The heap's up axis is set against the grid's Y axis, then spun by a whole
                    // number of degrees from 0 to 359 about it.
                    transform.up = -cellsGrid.GetYAxis();
                    transform.Rotate(transform.up, Random.Range(0, 360));

                    var garbage = garbageHeap.GetComponent<GarbageInteractive>();
                    garbage.Initialize("GarbageHeapPrefab", UniqueId);
                    _allGarbages.Add(garbage);

                    cellsGrid = tileSurfaceBaker.BakeTiles(-3077);
                    garbageAreas = cellsGrid.FindArea(requiredArea, requiredArea);
                }
            }
        }

        /// <summary>
        /// Drops loose garbage objects into the room. distance is the room height taken along the
        /// floor's raycast direction: with direction (0, -1, 0) and centre heights 0 and 2.7, Scale
        /// gives (0, -2.7, 0), whose magnitude is 2.7. The count is FloorToInt(area * 0.8 *
        /// coefficient) but never below one.
        /// </summary>
        private void SpawnPhysicsGarbage(FloorController floor, CeilingController ceiling, float dirtyCoefficient, string garbageType)
        {
            if (dirtyCoefficient <= 0f)
            {
                return;
            }
            
            var floorBaker = floor.InteractiveSurface.TileSurfaceBaker;
            if (floorBaker == null)
            {
                Debug.LogError("Can't find TileSurfaceBaker on floor");
                return;
            }

            var raycastDirection = floorBaker.GetRaycastDirection();
            float distance;
            var ceilingBounds = ceiling.InteractiveSurface.TileSurfaceBaker.GetBounds();
            var ceilingCenter = ceilingBounds.center;
            var floorBounds = floorBaker.GetBounds();
            var distanceVector = Vector3.Scale(raycastDirection, ceilingCenter - floorBounds.center);
            distance = distanceVector.magnitude;
            var cellsGrid = floorBaker.GetGrid();
            var garbageCount = Mathf.FloorToInt(cellsGrid.GetSurfaceArea() * MaxPhysicsGarbagePerSquare * dirtyCoefficient);
            
            garbageCount = Mathf.Max(1, garbageCount);
            for (var i = 0; i < garbageCount; ++i)
            {
                // Each object is instantiated before its spot is known, because its bounds set
                // both its clearance and the cells it needs.
                var prefabName = GetPhysicsGarbagePrefabName(garbageType);
                var garbageObject = AssetResourcesManager.InstantiateFromReferenceScaleSaving(prefabName, gameObject);
                var physicsGarbage = garbageObject.GetComponent<GarbageInteractive>();
                // offset is the bounds diagonal, which no rotation of the object exceeds; a size
                // of (0.3, 0.4, 0) gives 0.5, which at a Step of 0.25 needs CeilToInt(2) = 2 cells
                // per side.
                var offset = physicsGarbage.Bounds.size.magnitude;
                var requiredArea = Mathf.CeilToInt(offset / cellsGrid.Step);

                // Re-baked for every object with a bottom offset of the room height less the
                // object size and a 0.1 margin, so the search reflects the previous placements.
                cellsGrid = floorBaker.BakeTilesWithBottomOffset(distance - offset - .1f, offset, -5);
                var garbageAreas = cellsGrid.FindArea(requiredArea, requiredArea);

                if (garbageAreas.Count > 0)
                {
                    var placementPoint = garbageAreas[Random.Range(0, garbageAreas.Count)];
                    var tile = cellsGrid.GetTile((int)(placementPoint.x + placementPoint.z / 2), (int)(placementPoint.y + placementPoint.w / 2));
                    var random = Random.rotationUniform;
                    
                    // The target point lies distance - offset / 2 from the tile centre against the
                    // grid's Y axis. Subtracting the rotated bounds centre puts the object's
                    // bounds centre on that point rather than its pivot. The same random rotation
                    // is then applied.
                    garbageObject.transform.position = tile.Center - cellsGrid.GetYAxis() * (distance - offset / 2) - random * physicsGarbage.Bounds.center;
                    garbageObject.transform.localRotation = random;
                    physicsGarbage.Initialize(prefabName, UniqueId);
                    _allGarbages.Add(physicsGarbage);
                }
                else
                {
                    // With no fitting area, the instance is destroyed and never tracked or saved.
                    Destroy(physicsGarbage.gameObject);
                }
            }
        }

        /// <summary>
        /// Spreads dirt decals over one surface and projects each onto meshFilter. At least one
        /// decal is attempted even on a tiny surface. The loop stops at the first search that finds
        /// no free 0.3-unit square.
        /// </summary>
        private void GenerateDirtOnMesh(string surfaceId, TileSurfaceBaker tileSurfaceBaker, MeshFilter meshFilter, float dirtyCoefficient)
        {
            if (dirtyCoefficient <= 0f)
            {
                return;
            }
            
            if (tileSurfaceBaker == null)
            {
                Debug.LogError("Can't find TileSurfaceBaker on " + surfaceId);
                return;
            }

            var cellsGrid = tileSurfaceBaker.BakeTiles(0.25f, -2053);
            var dirtsCount = Mathf.FloorToInt(cellsGrid.GetSurfaceArea() * MaxDirtPerSquare * dirtyCoefficient);
            dirtsCount = Mathf.Max(1, dirtsCount);
            for (var i = 0; i < dirtsCount; ++i)
            {
                var dirtAreas = cellsGrid.FindArea(Mathf.CeilToInt(0.3f / cellsGrid.Step),
                    Mathf.CeilToInt(0.3f / cellsGrid.Step));
                
                if (dirtAreas.Count > 0)
                {
                    var placementPoint = dirtAreas[Random.Range(0, dirtAreas.Count)];
                    // Integer Random.Range excludes its upper bound, so one of five decal prefabs
                    // is chosen.
                    var prefabName = $"Dirt{Random.Range(1, 6)}DecalPrefab";
                    var dirt = AssetResourcesManager.InstantiateFromReferenceScaleSaving(prefabName, tileSurfaceBaker.gameObject);
                    var transform = dirt.transform;
                    var tile = cellsGrid.GetTile((int)(placementPoint.x + placementPoint.z / 2), (int)(placementPoint.y + placementPoint.w / 2));
                    
                    transform.position = tile.Center;
                    transform.forward = -cellsGrid.GetYAxis();
                    // The spin is about the world normal: a world axis given in Space.Self tilts
                    // the decal off the surface.
                    transform.Rotate(transform.forward, Random.Range(0, 360), Space.World);
                    // Float Random.Range includes both ends, so the scale lies between 0.8 and
                    // 1.25.
                    transform.localScale = Vector3.one * Random.Range(MaxPhysicsGarbagePerSquare, 1.25f);

                    var dirtDecalController = dirt.GetComponent<DecalController>();
                    // Each decal gets its own PushDistance from 0.001 to 0.002.
                    dirtDecalController.PushDistance = Random.Range(0.001f, 0.002f);
                    dirtDecalController.CreateDecal(new []{ meshFilter });

                    var dirtController = dirt.GetComponent<DirtySpotInteractive>();
                    dirtController.Initialize(surfaceId, prefabName, UniqueId);
                    _allDirtySpots.Add(dirtController);
                }
                else
                {
                    break;
                }

                // Re-baked after each decal so the next search sees only cells still free.
                cellsGrid = tileSurfaceBaker.BakeTiles(-2053);
            }
        }

        /// <summary>
        /// Gives a wall holes with probability dirtyCoefficient cubed, so 0.5 gives 0.125. One or
        /// two holes are then tried, each needing a free 0.5-unit square. The holes found are
        /// handed to the surface together and added to the room's hole list.
        /// </summary>
        private void CreateWallHolesIfNeeded(InteractiveSurface surface, string uniqueId, TileSurfaceBaker tileSurfaceBaker, float dirtyCoefficient)
        {
            if (dirtyCoefficient <= 0f || Random.value >= Mathf.Pow(dirtyCoefficient, 3))
            {
                return;
            }
            
            if (tileSurfaceBaker == null)
            {
                Debug.LogError("Can't find TileSurfaceBaker on " + uniqueId);
                return;
            }

            // Integer Random.Range excludes 3, so this is 1 or 2.
            var wallHolesNumber = Random.Range(1, 3);
            var cellsGrid = tileSurfaceBaker.BakeTiles(0.25f, -5);
            var holes = new List<BrickHoleInteractive>();

            for (var i = 0; i < wallHolesNumber; ++i)
            {
                var holeAreas = cellsGrid.FindArea(Mathf.CeilToInt(0.5f / cellsGrid.Step),
                    Mathf.CeilToInt(0.5f / cellsGrid.Step));
                
                if (holeAreas.Count > 0)
                {
                    var placementPoint = holeAreas[Random.Range(0, holeAreas.Count)];
                    var tile = cellsGrid.GetTile((int)(placementPoint.x + placementPoint.z / 2), (int)(placementPoint.y + placementPoint.w / 2));
                    // One of three hole prefabs, since the upper bound 4 is excluded.
                    var prefabName = $"WallHole{Random.Range(1, 4)}";
                    var hole = AssetResourcesManager.InstantiateFromReferenceScaleSaving(prefabName, surface.gameObject);
                    var transform = hole.transform;
                    
                    transform.position = tile.Center;
                    transform.forward = -cellsGrid.GetYAxis();

                    var holeDecalController = hole.GetComponent<DecalController>();
                    holeDecalController.PushDistance = Random.Range(0.001f, 0.002f);
                    holeDecalController.CreateDecal(new []{ surface.MeshFilter });

                    var holeController = hole.GetComponent<BrickHoleInteractive>();
                    holeController.Initialize(prefabName, uniqueId);
                    holes.Add(holeController);
                }
                else
                {
                    break;
                }

                cellsGrid = tileSurfaceBaker.BakeTiles(-5);
            }

            // SetWallHoles is still called, with an empty list, when the first search finds no
            // area.
            surface.SetWallHoles(holes);
            _allHoles.AddRange(holes);
        }

        /// <summary>
        /// Recreates a saved dirt decal under the surface's mesh object: position is set in world
        /// space, while rotation and scale are set relative to that parent. PushDistance is drawn
        /// anew rather than read from the model.
        /// </summary>
        private void CreateDirtySpot(DirtySpotSaveModel saveModel, MeshFilter meshFilter)
        {
            var dirt = AssetResourcesManager.InstantiateFromReferenceScaleSaving(saveModel.PrefabName, meshFilter.gameObject);
            var transform = dirt.transform;

            transform.position = saveModel.Position;
            transform.localEulerAngles = saveModel.Rotation;
            transform.localScale = saveModel.Scale;

            var dirtDecalController = dirt.GetComponent<DecalController>();
            dirtDecalController.PushDistance = Random.Range(0.001f, 0.002f);
            dirtDecalController.CreateDecal(new []{ meshFilter });

            var dirtController = dirt.GetComponent<DirtySpotInteractive>();
            dirtController.SetSaveModel(saveModel, UniqueId);
            _allDirtySpots.Add(dirtController);
        }

        /// <summary>
        /// Rebuilds one wall's saved holes the same way, without restoring scale, then hands them
        /// to the surface together and adds them to the room's list.
        /// </summary>
        private void CreateWallHoles(List<BrickHoleSaveModel> saveModels, InteractiveSurface surface)
        {
            var holes = new List<BrickHoleInteractive>(saveModels.Count);
            
            for (var i = 0; i < saveModels.Count; ++i)
            {
                var saveModel = saveModels[i];
                var hole = AssetResourcesManager.InstantiateFromReferenceScaleSaving(saveModel.PrefabName, surface.gameObject);
                var transform = hole.transform;
                
                transform.position = saveModel.Position;
                transform.localEulerAngles = saveModel.Rotation;
                
                var holeDecalController = hole.GetComponent<DecalController>();
                holeDecalController.PushDistance = Random.Range(0.001f, 0.002f);
                holeDecalController.CreateDecal(new []{ surface.MeshFilter });

                var holeController = hole.GetComponent<BrickHoleInteractive>();
                holeController.SetSaveModel(saveModel);
                holes.Add(holeController);
            }

            surface.SetWallHoles(holes);
            _allHoles.AddRange(holes);
        }

        /// <summary>
        /// Saved garbage is parented to the room, placed and rotated in world space, and given the
        /// room id along with its model.
        /// </summary>
        private void CreateGarbage(GarbageSaveModel saveModel)
        {
            var garbageObject = AssetResourcesManager.InstantiateFromReferenceScaleSaving(saveModel.PrefabName, gameObject);
            garbageObject.transform.position = saveModel.Position;
            garbageObject.transform.eulerAngles = saveModel.Rotation;
            
            var physicsGarbage = garbageObject.GetComponent<GarbageInteractive>();
            physicsGarbage.SetSaveModel(saveModel, UniqueId);
            _allGarbages.Add(physicsGarbage);
        }

        /// <summary>
        /// Any other garbage type, null included, falls back to the living-room set.
        /// </summary>
        private string GetPhysicsGarbagePrefabName(string garbageType)
        {
            switch (garbageType)
            {
                case "live_room_garbage":
                    return GetLiveRoomPhysicsGarbagePrefabName();
                case "car_service_garbage":
                    return GetCarServicePhysicsGarbagePrefabName();
            }
            
            return GetLiveRoomPhysicsGarbagePrefabName();
        }

        /// <summary>
        /// Random.Range(0, 9) yields 0 to 8, so each of the nine prefab groups has a 1-in-9 chance;
        /// bottles then split across six variants and boxes across two.
        /// </summary>
        private string GetLiveRoomPhysicsGarbagePrefabName()
        {
            switch (Random.Range(0, 9))
            {
                case 0:
                    return "GarbageBoxPizzaPrefab";
                case 1:
                    return $"GarbageGlassBottle{Random.Range(1, 7)}Prefab";
                case 2:
                    return $"GarbageCardboardBox{Random.Range(1, 3)}Prefab";
                case 3:
                    return "GarbageBottlePrefab";
                case 4:
                    return "GarbageGlassfulPrefab";
                case 5:
                    return "GarbageJuisePrefab";
                case 6:
                    return "GarbageMilkPrefab";
                case 7:
                    return "GarbageWokPrefab";
                default:
                    return "GarbageBagePrefab";
            }
        }

        /// <summary>
        /// Same nine-way choice for the car service set; boxes and barrels each have two variants.
        /// </summary>
        private string GetCarServicePhysicsGarbagePrefabName()
        {
            switch (Random.Range(0, 9))
            {
                case 0:
                    return "GarbageGearBoxPrefab";
                case 1:
                    return "GarbageCarShockAbsorberPrefab";
                case 2:
                    return $"GarbageCardboardBox{Random.Range(1, 3)}Prefab";
                case 3:
                    return "GarbageCardanShaftPrefab";
                case 4:
                    return "GarbageBusPrefab";
                case 5:
                    return $"GarbageBarrel{Random.Range(1, 3)}Prefab";
                case 6:
                    return "GarbageWokPrefab";
                case 7:
                    return "GarbageGlassfulPrefab";
                default:
                    return "GarbageBagePrefab";
            }
        }

        /// <summary>
        /// Places floor furniture using the first floor only, and does nothing when there are no
        /// floors. Each item borrows a template controller from the pool. PlaceFree is called only
        /// when a fitting boundary area exists. The template goes back to the pool whether or not
        /// it was placed.
        /// </summary>
        private void PlaceFurniture(IEnumerable<ItemBase> items, bool isWorkLocation)
        {
            if (Floors.Count == 0)
            {
                return;
            }

            var floorBaker = Floors[0].InteractiveSurface.TileSurfaceBaker;
            // This first grid only supplies axes and Step for sizing; a fresh bake replaces it for
            // each item.
            var cellsGrid = floorBaker.GetGrid();
            
            foreach (var item in items)
            {
                var furnitureController = GetTemplateController<FurnitureItemTemplateController>(item);
                furnitureController.SetSelectedItem(item);

                var bounds = furnitureController.Bounds;
                // Item size along each grid axis in cells: a width of 1.2 at a Step of 0.25 needs
                // CeilToInt(4.8) = 5 cells.
                var xSelectedItemSize = Vector3.Scale(bounds.size, cellsGrid.GetXAxis()).magnitude;
                var requiredXArea = Mathf.CeilToInt(xSelectedItemSize / cellsGrid.Step);
                var zSelectedItemSize = Vector3.Scale(bounds.size, cellsGrid.GetZAxis()).magnitude;
                var requiredZArea = Mathf.CeilToInt(zSelectedItemSize / cellsGrid.Step);
                var yOffset = Vector3.Scale(bounds.size, cellsGrid.GetYAxis()).magnitude;
                // Re-baked per item, with clearance equal to the item's extent along the grid's Y
                // axis.
                cellsGrid = floorBaker.BakeTiles(yOffset, -5);
                var placeAreas = cellsGrid.FindAreaByBoundary(requiredXArea, requiredZArea);
                
                if (placeAreas.Count > 0)
                {
                    var placeArea = placeAreas[Random.Range(0, placeAreas.Count)];
                    var tile = cellsGrid.GetTile((int)placeArea.Area.x, (int)placeArea.Area.y);
                    
                    // The item faces the direction reported for the chosen area; only the Y angle
                    // of that rotation is passed to the controller.
                    var lookRotation = Quaternion.LookRotation(placeArea.Direction, Vector3.up);
                    furnitureController.SetRotationAngle(lookRotation.eulerAngles.y);
                    // The signs of the area's z and w pick a direction along the grid axes;
                    // Mathf.Sign returns 1 for zero, so a zero component counts as positive.
                    var angleNormal = cellsGrid.GetXAxis() * Mathf.Sign(placeArea.Area.z) + cellsGrid.GetZAxis() * Mathf.Sign(placeArea.Area.w);
                    // The negated rotated centre moves the pivot onto the bounds centre. The
                    // absolute rotated extents are then added along angleNormal and against the
                    // grid's Y axis. Half a cell along angleNormal is subtracted afterwards.
                    var localItemCenter =
                        lookRotation * -bounds.center + Vector3.Scale(angleNormal - cellsGrid.GetYAxis(), GameHelper.AbsVector(lookRotation * bounds.extents));
                    var placeTolerance = angleNormal * cellsGrid.Step * 0.5f;

                    furnitureController.GetCachedTransform().position = tile.Center + localItemCenter - placeTolerance;
                    furnitureController.PlaceFree(isWorkLocation, this);
                }

                PushTemplateToPull(item, furnitureController);
            }
        }

        /// <summary>
        /// Puts each item into the first free placer that accepts it; an item with no such placer
        /// is dropped. One "room_initialized" message goes out on InteriorPlacerUpdateEvents only
        /// if at least one item was placed.
        /// </summary>
        private void PlacePlacerFurniture(IEnumerable<ItemBase> items, bool isWorkLocation)
        {
            var isAnyPlaced = false;
            
            foreach (var item in items)
            {
                foreach (var roomPlacer in _inRoomPlacers)
                {
                    if (roomPlacer.IsPlacerForItem(item) && roomPlacer.IsFree())
                    {
                        roomPlacer.PlaceItemHere(item, isWorkLocation, false);
                        isAnyPlaced = true;
                        break;
                    }
                }
            }

            if (isAnyPlaced)
            {
                EventBus.Instance.Publish(Topic.InteriorPlacerUpdateEvents,
                    new BaseEventBusMessage(Topic.InteriorPlacerUpdateEvents, "room_initialized", null));
            }
        }

        /// <summary>
        /// Hangs each item on a randomly chosen wall, turned to face against that wall's raycast
        /// direction and measured in cells from its rotated size. The search window skips rows
        /// within 0.8 units of the grid's Z start and within 0.4 units of its end; at a Step of
        /// 0.25 that means rows 4 to ZSize - 2. Each template goes back to the pool afterwards.
        /// </summary>
        private void PlaceWallFurniture(IEnumerable<ItemBase> items, bool isWorkLocation)
        {
            foreach (var item in items)
            {
                var walls = Walls[Random.Range(0, Walls.Count)];
                var baker = walls.InteractiveSurface.TileSurfaceBaker;
                var wallFurnitureController = GetTemplateController<WallFurnitureItemTemplateController>(item);
                wallFurnitureController.SetSelectedItem(item);

                var bounds = wallFurnitureController.Bounds;
                var rotation = Quaternion.LookRotation(-baker.GetRaycastDirection(), Vector3.up);
                var boundsSize = GameHelper.AbsVector(rotation * bounds.size);
                var xItemSize = Vector3.Scale(boundsSize, baker.GetXAxis()).magnitude;
                var requiredXArea = Mathf.CeilToInt(xItemSize / baker.GetStep());
                var zItemSize =  Vector3.Scale(boundsSize, baker.GetZAxis()).magnitude;
                var requiredZArea = Mathf.CeilToInt(zItemSize / baker.GetStep());
                // Clearance is the item's depth along the raycast direction, but never less than
                // one Step.
                var yOffset = Mathf.Max(Vector3.Scale(boundsSize, baker.GetRaycastDirection()).magnitude, baker.GetStep());
                var cellsGrid = baker.BakeTiles(yOffset, -5);
                var placeAreas = cellsGrid.FindArea(requiredXArea, requiredZArea, 
                    new Vector2(0f, Mathf.CeilToInt(0.8f / cellsGrid.Step)), 
                    new Vector2(cellsGrid.XSize, cellsGrid.ZSize - Mathf.CeilToInt(0.4f / cellsGrid.Step)));
                
                if (placeAreas.Count > 0)
                {
                    var placeArea = placeAreas[Random.Range(0, placeAreas.Count)];
                    var tile = cellsGrid.GetTile((int)placeArea.x, (int)placeArea.y);
                    // Half a cell along X and Z moves from the tile centre back to its corner.
                    var offset = (cellsGrid.GetXAxis() + cellsGrid.GetZAxis()) * cellsGrid.Step * 0.5f;
                    // Shifts the pivot by extents minus centre plus one full width toward
                    // Vector3.left, then rotates that offset into the wall's orientation.
                    var localItemPosition = rotation * (bounds.extents - bounds.center + Vector3.Scale(Vector3.left, bounds.size));

                    wallFurnitureController.GetCachedTransform().localRotation = rotation;
                    wallFurnitureController.GetCachedTransform().position =
                        tile.Center - offset + localItemPosition;
                    wallFurnitureController.PlaceFree(isWorkLocation, this);
                }
                
                PushTemplateToPull(item, wallFurnitureController);
            }
        }

        /// <summary>
        /// Takes a template of type T from the shared pool by its template prefab name. When the
        /// pool returns nothing, or an object the as-cast rejects, a new one is instantiated
        /// without a parent, initialized and run through the same pool-get hook.
        /// </summary>
        private T GetTemplateController<T>(ItemBase item) where T : ToolBaseController
        {
            var controller = LevelManager.Instance.ObjectPoolController.Pop(item.PrefabsProperties.TemplatePrefab) as T;

            if (controller == null)
            {
                var itemObject = AssetResourcesManager.InstantiateFromReferenceScaleSaving(
                    item.PrefabsProperties.TemplatePrefab, null);

                controller = itemObject.GetComponent<T>();
                controller.Initialize();
                controller.OnObjectGetFromPull();
            }

            return controller;
        }

        /// <summary>
        /// Returns the template under the same prefab name it was popped with.
        /// </summary>
        private void PushTemplateToPull(ItemBase item, IPoolObject template)
        {
            LevelManager.Instance.ObjectPoolController.Push(item.PrefabsProperties.TemplatePrefab, template, false);
        }

        /// <summary>
        /// Handles only HouseEvents messages named "DestroyGarbage", "DestroyDirtySpot" and
        /// "HoleDestroy", removing the object in CustomData from the matching list. Null data or an
        /// object the room does not track is ignored. CustomData is cast directly, so a payload of
        /// another type throws InvalidCastException.
        /// </summary>
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.HouseEvents)
            {
                if (baseMessage.MessageName == "DestroyGarbage")
                {
                    var garbage = (GarbageInteractive) baseMessage.CustomData;
                    
                    if (garbage != null && _allGarbages.Contains(garbage))
                    {
                        _allGarbages.Remove(garbage);
                    }
                }
                else if (baseMessage.MessageName == "DestroyDirtySpot")
                {
                    var dirt = (DirtySpotInteractive) baseMessage.CustomData;
                    
                    if (dirt != null && _allDirtySpots.Contains(dirt))
                    {
                        _allDirtySpots.Remove(dirt);
                    }
                }
                else if (baseMessage.MessageName == "HoleDestroy")
                {
                    var hole = (BrickHoleInteractive) baseMessage.CustomData;
                    
                    if (hole != null && _allHoles.Contains(hole))
                    {
                        _allHoles.Remove(hole);
                    }
                }
            }
        }

        /// <summary>
        /// Called from InitializeMainData; the matching unsubscribe runs in ManualDestory.
        /// </summary>
        private void SubscribeToTopics()
        {
            EventBus.Instance.Subscribe(Topic.HouseEvents, this);
        }

        private void UnsubscribeFromTopics()
        {
            EventBus.Instance.Unsubscribe(Topic.HouseEvents, this);
        }
    }
}
