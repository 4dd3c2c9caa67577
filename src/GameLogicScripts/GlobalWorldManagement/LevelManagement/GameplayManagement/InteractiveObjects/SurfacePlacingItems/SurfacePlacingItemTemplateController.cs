/*
 * Drives the preview that follows the camera's centre ray while the player places a new surface
 * item or moves a placed one. At most every 0.1 s, OnManualUpdate raycasts and snaps the preview
 * to the hit point. It then tests the surface angle, surface type and free space, tints the
 * preview white or red, and shows a price hint for new items. PlaceItem either moves the stored
 * placed controller, or pays for and spawns a prefab through PlacePrefab, publishing events that
 * SurfacePlacingItemsManager listens to. OnObjectGetFromPull resets state before each reuse, and
 * SetMoveSurfacePlacingData switches the preview into move mode.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.SoundManagement;
using Firebase.Analytics;
using GameLogicScripts.GameDataManagement.EventBusMessages;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.InteriorPlacerItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WallFurnitureItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems
{
    public class SurfacePlacingItemTemplateController : ToolBaseController
    {
        /// <summary>
        /// Local-space box of the item. CheckByBounds shifts its centre by CenterShift and shrinks
        /// its half-size by the same vector before testing for overlaps.
        /// </summary>
        public Bounds Bounds;
        public Vector3 CenterShift;

        public MaterialLink[] MaterialsToColor;

        /// <summary>
        /// These flags choose which surface kinds IsRightSurface accepts. Floor is tried first,
        /// then furniture, then outside, and the first match wins.
        /// </summary>
        public bool PlaceOnFloor;
        public bool PlaceOnFurniture;
        public bool PlaceOnOutsideSurface;

        private PlayerQuestManager _playerQuestManager;

        /// <summary>
        /// The placed item being moved. While it is set, PlaceItem moves it instead of buying a new
        /// one, and no price hint is shown.
        /// </summary>
        private SurfacePlacingItemPlacedController _surfacePlacingItemPlaced;

        /// <summary>
        /// Room of the last accepted surface, handed to the spawned item. It stays null for outside
        /// surfaces.
        /// </summary>
        private RoomController _currentParentRoom;


        /// <summary>
        /// Counts down to the next placement check, so the raycast runs at most once per 0.1 s of
        /// accumulated delta.
        /// </summary>
        private float _timer;

        private bool _canPlace;
        private float _angle;

        /// <summary>
        /// Read once per pool fetch, so changes to work mode during the preview's life are not seen
        /// here.
        /// </summary>
        private bool _workMode;

        private bool _freePlace;

        /// <summary>
        /// Cache for IsRightSurface: while the ray keeps hitting the same object, the earlier
        /// result and parent room are reused.
        /// </summary>
        private GameObject _lastCheckedGameObject;
        private bool _lastSurfaceCheckResult;

        /// <summary>
        /// Resets every per-use field because the object is reused from a pool. The preview starts
        /// red with _canPlace false, so the first passing check flips both.
        /// </summary>
        public override void OnObjectGetFromPull()
        {
            SelectedItem = ItemBase.ItemBaseNull;
            _surfacePlacingItemPlaced = null;
            _currentParentRoom = null;
            _lastCheckedGameObject = null;
            _angle = 0;
            _canPlace = false;
            _freePlace = false;
            _workMode = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager
                .PlayerWorkController.IsOnWorkNow();
            _playerQuestManager = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager
                .PlayerQuestManager;
            CachedTransform.localEulerAngles = new Vector3(0, _angle, 0);
            SetTemplateColor(Color.red);
        }

        /// <summary>
        /// Free placement depends on the selected item, so it is recomputed here. The hint stays
        /// hidden until the next passing check shows it.
        /// </summary>
        protected override void OnItemSet()
        {
            CheckFreePlacingForThisItem();
            ShowHint(false);
        }

        /// <summary>
        /// Puts the preview into move mode for an existing item and copies that item's world yaw,
        /// so the preview starts facing the same way.
        /// </summary>
        public void SetMoveSurfacePlacingData(SurfacePlacingItemPlacedController controller)
        {
            SetSelectedItem(controller.MainItem);
            _surfacePlacingItemPlaced = controller;
            SetRotationAngle(_surfacePlacingItemPlaced.GetCachedTransform().eulerAngles.y);
        }

        protected override void OnManualUpdate(float delta)
        {
            // Between throttled checks the preview keeps its last position and result. A miss of
            // the 5-unit ray also leaves both unchanged. The mask skips layer 2 (Ignore Raycast)
            // and layer 10, and trigger colliders are ignored.
            _timer -= delta;
            if (_timer <= 0)
            {
                _timer = 0.1f;
                RaycastHit raycastHit;
                if (PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(
                    out raycastHit, 5, ~((1 << 2) | (1 << 10)), QueryTriggerInteraction.Ignore))
                {
                    Vector3 position = raycastHit.point;
                    // Snaps x and z to a 0.05 grid by cutting off the remainder. C# % keeps the
                    // sign of the dividend, so both signs round toward zero: 1.237 becomes 1.2 and
                    // -1.237 becomes -1.2. The height is left as hit.
                    position.x = position.x - position.x % 0.05f;
                    position.z = position.z - position.z % 0.05f;

                    CachedTransform.position = position;
                    // The checks short-circuit at the first failure. When the angle test fails,
                    // IsRightSurface is not called and _currentParentRoom keeps its previous
                    // value.
                    var result = raycastHit.collider != null && CheckSurfaceAngle(raycastHit.normal)
                                 && IsRightSurface(raycastHit.collider.gameObject) && CheckByBounds();
                    // The colour and hint change only when the result flips, not on every check.
                    if (_canPlace != result)
                    {
                        _canPlace = result;
                        SetTemplateColor(_canPlace ? Color.white : Color.red);
                        if (_surfacePlacingItemPlaced == null)
                        {
                            if (_canPlace)
                            {
                                // The hint shows 0 for a free placement and otherwise the shop
                                // price, so a price of 150 reads "150$".
                                ShowHint(
                                    true,
                                    string.Format(GetCurrentPriceFormatText(),
                                        _freePlace ? 0f : SelectedItem.BaseProperties.ShopPrice.Value));
                            }
                            else
                            {
                                ShowHint(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the last check passed. Moving re-places the stored item and
        /// publishes SelectEmptyHands. A new item is free only in work mode with _freePlace set;
        /// otherwise it is spawned only after PayPrice returns true. Only a purchase outside work
        /// mode logs an analytics event.
        /// </summary>
        public void PlaceItem()
        {
            if (!_canPlace)
                return;

            if (_surfacePlacingItemPlaced != null)
            {
                _surfacePlacingItemPlaced.PlaceAt(CachedTransform.position, CachedTransform.eulerAngles);
                EventBus.Instance.Publish(Topic.InventoryEvents,
                    new BaseEventBusMessage(Topic.InventoryEvents, "SelectEmptyHands", null));
            }
            else
            {
                //paying for item
                if (_workMode)
                {
                    if (_freePlace)
                    {
                        PlacePrefab(true, _currentParentRoom);
                        // Re-evaluates _freePlace after the free placement, so the next copy is
                        // priced by the quest state at that moment.
                        CheckFreePlacingForThisItem();
                    }
                    else
                    {
                        if (HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value))
                        {
                            PlacePrefab(false, _currentParentRoom);
                            SoundManager.Instance.PlayGameFxForced("money");
                        }
                    }
                }
                else
                {
                    if (HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value))
                    {
                        PlacePrefab(false, _currentParentRoom);
                        SoundManager.Instance.PlayGameFxForced("money");
                        FirebaseAnalytics.LogEvent("PlaceItem",
                            new Parameter("item_name", SelectedItem.Names[0]));
                    }
                }
            }
        }

        /// <summary>
        /// Turns in 15-degree steps.
        /// </summary>
        public void Rotate(bool clockwise)
        {
            SetAngle(_angle + (clockwise ? 15 : -15));
        }

        public void Rotate(float angle)
        {
            SetAngle(_angle + angle);
        }

        /// <summary>
        /// Snaps to the next multiple of 90 in the chosen direction. _angle is always in [0, 360),
        /// so remainder is never negative. At 100, clockwise gives 100 - 10 + 90 = 180 and
        /// counterclockwise gives 90. At 90, counterclockwise gives 0, and at 0 it gives -90, which
        /// SetAngle turns into 270.
        /// </summary>
        public void RotateClampedToMainCardinals(bool clockwise)
        {
            float remainder = _angle % 90;
            SetAngle(_angle - remainder + (clockwise ? 90 : (remainder > 0 ? 0 : -90)));
        }

        public void SetRotationAngle(float angle)
        {
            SetAngle(angle);
        }

        /// <summary>
        /// Keeps _angle in [0, 360): -15 % 360 is -15, so 360 is added to give 345, and 375 becomes
        /// 15. Only yaw is set; x and z rotation are always zero.
        /// </summary>
        private void SetAngle(float angle)
        {
            _angle = angle % 360;
            if (_angle < 0)
            {
                _angle += 360;
            }

            CachedTransform.localEulerAngles = new Vector3(0, _angle, 0);
        }

        /// <summary>
        /// Lets callers outside the update loop tint the preview. It does not change _canPlace.
        /// </summary>
        public void UpdateTemplateColor(bool state)
        {
            SetTemplateColor(state ? Color.white : Color.red);
        }

        /// <summary>
        /// Tests only free space, not the surface angle or type.
        /// </summary>
        public bool CanPlaceHere()
        {
            return CheckByBounds();
        }

        /// <summary>
        /// Applies the colour to every MaterialLink entry; an empty array leaves the preview
        /// untinted.
        /// </summary>
        private void SetTemplateColor(Color color)
        {
            for (var i = 0; i < MaterialsToColor.Length; i++)
            {
                MaterialsToColor[i].GetInstanceMaterial().color = color;
            }
        }

        /// <summary>
        /// True when no non-trigger collider outside layer 2 overlaps the box at the preview's
        /// pose. Objects placed on layer 2, such as wall furniture in move mode, never block
        /// placement.
        /// </summary>
        private bool CheckByBounds()
        {
            return !Physics.CheckBox(CachedTransform.TransformPoint(Bounds.center + CenterShift),
                Bounds.extents - CenterShift, CachedTransform.rotation, ~(1 << 2), QueryTriggerInteraction.Ignore);
        }

        /// <summary>
        /// Evaluates the surface only when a new object is hit. It clears the parent room first, so
        /// a rejected or outside surface leaves the room null.
        /// </summary>
        private bool IsRightSurface(GameObject go)
        {
            if (go == _lastCheckedGameObject)
                return _lastSurfaceCheckResult;

            _currentParentRoom = null;
            _lastCheckedGameObject = go;
            return _lastSurfaceCheckResult = (PlaceOnFloor && CheckIfFloor(go))
                || (PlaceOnFurniture && CheckIfFurniture(go))
                || (PlaceOnOutsideSurface && CheckIfOutsideSurface(go));
        }

        private bool CheckSurfaceAngle(Vector3 hitNormal)
        {
            return Mathf.Abs(Vector3.Angle(Vector3.up, hitNormal)) < 3f;
        }

        /// <summary>
        /// A floor accepts the item and supplies its room.
        /// </summary>
        private bool CheckIfFloor(GameObject go)
        {
            FloorController floorController = go.GetComponent<FloorController>();
            if (floorController != null)
            {
                _currentParentRoom = floorController.ParentRoom;
                return true;
            }

            return false;
        }

        /// <summary>
        /// If the hit object carries a BaseWorldInteractiveReference, the object it points to is
        /// judged instead. The check then tries free-standing, wall and interior-placer controllers
        /// in turn, taking the parent room from the first one found.
        /// </summary>
        private bool CheckIfFurniture(GameObject go)
        {
            BaseWorldInteractiveReference reference = go.GetComponent<BaseWorldInteractiveReference>();
            if (reference != null)
            {
                go = reference.ReferenceObject;
            }

            FurnitureItemPlacedController furnitureItemPlacedController =
                go.GetComponent<FurnitureItemPlacedController>();
            if (furnitureItemPlacedController != null)
            {
                _currentParentRoom = furnitureItemPlacedController.ParentRoomController;
                return true;
            }

            WallFurnitureItemPlacedController wallFurnitureItemPlacedController =
                go.GetComponent<WallFurnitureItemPlacedController>();
            if (wallFurnitureItemPlacedController != null)
            {
                _currentParentRoom = wallFurnitureItemPlacedController.ParentRoomController;
                return true;
            }

            InteriorPlacerItemPlacedController interiorPlacerItemPlacedController =
                go.GetComponent<InteriorPlacerItemPlacedController>();
            if (interiorPlacerItemPlacedController != null)
            {
                _currentParentRoom = interiorPlacerItemPlacedController.Placer.ParentRoom;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Outside zones accept the item but give no room.
        /// </summary>
        private bool CheckIfOutsideSurface(GameObject go)
        {
            return go.GetComponent<OutsideSurfacePlacementZone>() != null;
        }

        /// <summary>
        /// Spawns the item at the preview's pose. The Placed message lets
        /// SurfacePlacingItemsManager add the item to its list and mark its save dirty. The house
        /// event carries the room id, or an empty string when there is no room.
        /// </summary>
        private void PlacePrefab(bool isFree, RoomController parentRoomController)
        {
            GameObject go = AssetResourcesManager.InstantiateFromReferenceScaleSaving(SelectedItem.PrefabsProperties.Prefab);
            SurfacePlacingItemPlacedController controller = go.GetComponent<SurfacePlacingItemPlacedController>();
            controller.Initialize(SelectedItem, isFree, parentRoomController);
            controller.GetCachedTransform().position = CachedTransform.position;
            controller.GetCachedTransform().rotation = CachedTransform.rotation;
            EventBus.Instance.Publish(Topic.SurfacePlacingUpdateEvents,
                new SurfacePlacingUpdateMessage(controller, SurfacePlacingeUpdateType.Placed));

            EventBus.Instance.Publish(Topic.HouseEvents,
                new BaseEventBusMessage(Topic.HouseEvents, "ItemPlacedInRoom",
                    parentRoomController != null ? parentRoomController.UniqueId : string.Empty));
        }

        /// <summary>
        /// Placement is free only in work mode and only when the current quest has a task for this
        /// item.
        /// </summary>
        private void CheckFreePlacingForThisItem()
        {
            _freePlace = _workMode && _playerQuestManager.CurrentQuest.IsItemForAnyTask(SelectedItem);
        }

        /// <summary>
        /// Format for the hint price, where {0} is replaced by the amount, so a free placement
        /// reads "0$".
        /// </summary>
        private string GetCurrentPriceFormatText()
        {
            return "{0}$";
        }
    }
}
