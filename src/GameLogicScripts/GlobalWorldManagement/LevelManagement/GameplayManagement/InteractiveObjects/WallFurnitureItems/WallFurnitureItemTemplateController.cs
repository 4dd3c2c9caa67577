/*
 * A placement preview for wall furniture. Every 0.1 s it casts a ray from the camera centre, moves
 * to the hit point and turns to face out from a vertical surface. It then applies a stored roll
 * angle and tints itself white or red depending on a box overlap test. OnObjectGetFromPull resets
 * it when it is taken from the pool. SetMoveFurnitureData makes it relocate an existing placed
 * item. PlaceWallFurnitureItem then either moves that item, or creates a new one through
 * PlacePrefab, charging hard currency unless work mode and the current quest make it free.
 * PlacePrefab announces the new item on the event bus, which WallFurnitureItemsManager listens to.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WallFurnitureItems
{
    using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
    using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
    using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
    using CoreScripts.SoundManagement;
    using Firebase.Analytics;
    using GameDataManagement.EventBusMessages;
    using GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
    using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement;
    using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
    using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
    using UnityEngine;

    public class WallFurnitureItemTemplateController : ToolBaseController
    {
        /// <summary>
        /// Local-space box used by CheckByBounds for the overlap test.
        /// </summary>
        [SerializeField]
        public Bounds Bounds;

        /// <summary>
        /// Added to the box centre and subtracted from its extents, so a shift moves the box and
        /// shrinks it by the same amount on each axis.
        /// </summary>
        [SerializeField]
        public Vector3 CenterShift;

        /// <summary>
        /// Every entry's instance material is tinted red or white to show whether the current spot
        /// is placeable.
        /// </summary>
        [SerializeField]
        public MaterialLink[] MaterialsToColor;

        private PlayerQuestManager _playerQuestManager;

        private WallFurnitureItemPlacedController _wallFurnitureItemPlacedController;

        private WallController _currentWallController;

        /// <summary>
        /// Counts down to the next raycast, so placement is tested only every 0.1 s.
        /// </summary>
        private float _timer;

        // for restricting placements outside the collider objects. 
        private bool _canPlace;

        /// <summary>
        /// Roll about the template's own forward axis in degrees, kept in [0, 360) by SetAngle.
        /// </summary>
        private float _angle;

        /// <summary>
        /// Read once when the template is taken from the pool and not refreshed while it stays out.
        /// </summary>
        private bool _workMode;
        /// <summary>
        /// True only in work mode when the current quest has a task using the selected item;
        /// recomputed by CheckFreePlacingForThisItem.
        /// </summary>
        private bool _freePlace;

        /// <summary>
        /// Resets all per-use state. Colour starts red and _canPlace false together, because
        /// OnManualUpdate repaints only when _canPlace changes.
        /// </summary>
        public override void OnObjectGetFromPull()
        {
            SelectedItem = ItemBase.ItemBaseNull;
            _wallFurnitureItemPlacedController = null;
            _currentWallController = null;
            _angle = 0;
            _canPlace = false;
            _freePlace = false;

            _workMode = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerWorkController.IsOnWorkNow();
            _playerQuestManager = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerQuestManager;

            CachedTransform.localEulerAngles = Vector3.zero;
            SetTemplateColor(Color.red);
        }

        /// <summary>
        /// Re-evaluates whether the new item is free and hides the previous item's price hint; the
        /// hint returns the next time _canPlace turns true.
        /// </summary>
        protected override void OnItemSet()
        {
            CheckFreePlacingForThisItem();
            ShowHint(false);
        }

        public void SetMoveFurnitureData(WallFurnitureItemPlacedController controller)
        {
            // With a placed controller stored, PlaceWallFurnitureItem moves that item instead of
            // buying one, and OnManualUpdate shows no price hint.
            SetSelectedItem(controller.MainItem);
            _wallFurnitureItemPlacedController = controller;
            // Rotating forward by 90 degrees about world up gives the reference right vector; the
            // signed angle about forward to the actual right is the roll the item was placed with.
            var currentControllerRandomRight = Quaternion.AngleAxis(90f, Vector3.up) * controller.GetCachedTransform().forward;

            SetRotationAngle(Vector3.SignedAngle(currentControllerRandomRight, controller.GetCachedTransform().right, controller.GetCachedTransform().forward));
        }

        /// <summary>
        /// Called with the frame delta; all raycasting and colour work happens at most once per 0.1
        /// s.
        /// </summary>
        protected override void OnManualUpdate(float delta)
        {
            _timer -= delta;

            if (_timer > 0)
            {
                return;
            }

            // At 60 fps this runs roughly every sixth frame.
            _timer = 0.1f;

            // Range 5 with the given layer mask, ignoring triggers. On a miss the template keeps
            // its last pose, and _canPlace keeps its last value.
            if (PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(
                out RaycastHit hit, 5f, -1029, QueryTriggerInteraction.Ignore))
            {
                CachedTransform.position = hit.point;

                // if the room isn't in normal (0, 1, 0) from up position 
                var hitNormal = hit.normal;

                // A normal with |y| below 0.001 is treated as a vertical wall, so forward faces
                // out of it; any other surface only resets up to world up.
                if (Mathf.Abs(hitNormal.y) < 0.001f)
                {
                    CachedTransform.forward = hit.normal;
                }
                else
                {
                    CachedTransform.up = Vector3.up;
                }

                // The base orientation is rebuilt on every hit before this, so _angle acts as an
                // absolute roll, not an accumulating one.
                CachedTransform.Rotate(CachedTransform.forward, _angle, Space.World);

                // GetComponent here for now while a number of Walls is small 
                _currentWallController = hit.collider.gameObject.GetComponent<WallController>();

                // check for restricted placement spot
                var canPlace = hit.collider != null && _currentWallController != null && CheckByBounds();

                // Both the wall lookup and the box test are written on the same hit, so a true
                // _canPlace always comes with a non-null _currentWallController.
                if (_canPlace != canPlace)
                {
                    _canPlace = canPlace;
                    SetTemplateColor(!_canPlace ? Color.red : Color.white);

                    if (_wallFurnitureItemPlacedController == null)
                    {
                        if (_canPlace)
                        {
                            // A price of 250 shows "250$"; a free placement shows "0$".
                            ShowHint(true, string.Format(GetCurrentPriceFormatText(), _freePlace ? 0f : SelectedItem.BaseProperties.ShopPrice.Value));
                        }
                        else
                        {
                            ShowHint(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until a raycast has found a wall spot with a clear box; PlacePrefab and
        /// PlaceAt both rely on that wall's ParentRoom.
        /// </summary>
        public void PlaceWallFurnitureItem()
        {
            if (!_canPlace)
            {
                return;
            }

            if (_wallFurnitureItemPlacedController != null)
            {
                // Relocation passes Euler angles and the new room, then asks the inventory to
                // switch to empty hands.
                _wallFurnitureItemPlacedController.PlaceAt(CachedTransform.position, CachedTransform.eulerAngles, _currentWallController.ParentRoom);

                EventBus.Instance.Publish(
                    Topic.InventoryEvents,
                    new BaseEventBusMessage(
                        Topic.InventoryEvents,
                        "SelectEmptyHands"));
            }
            else
            {
                // In work mode a free item skips payment. Otherwise PayPrice must return true
                // before the item is created and the money sound plays.
                if (_workMode)
                {
                    if (_freePlace)
                    {
                        PlacePrefab(true, _currentWallController.ParentRoom);
                        // Re-queries the quest after placing, so the next placement of the same
                        // item is checked again.
                        CheckFreePlacingForThisItem();
                    }
                    else if (HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value, true))
                    {
                        PlacePrefab(false, _currentWallController.ParentRoom);
                        SoundManager.Instance.PlayGameFxForced("money");
                    }
                }
                else
                {
                    if (HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value, true))
                    {
                        PlacePrefab(false, _currentWallController.ParentRoom);
                        SoundManager.Instance.PlayGameFxForced("money");
                        // Only purchases outside work mode are logged, under the item's first
                        // name.
                        FirebaseAnalytics.LogEvent("PlaceItem", "item_name", SelectedItem.Names[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Creates an item at the template's pose without the _canPlace check or payment; the
        /// caller supplies the free flag and room.
        /// </summary>
        public void PlaceFree(bool isFree, RoomController parentRoomController)
        {
            PlacePrefab(isFree, parentRoomController);
        }

        /// <summary>
        /// Steps of 15 degrees; for example 0 counter-clockwise becomes -15, which SetAngle turns
        /// into 345.
        /// </summary>
        public void Rotate(bool clockwise)
        {
            // rotate by +- 15
            SetAngle(_angle + (!clockwise ? -15f : 15f));
        }

        public void Rotate(float angle)
        {
            SetAngle(_angle + angle);
        }

        /// <summary>
        /// Snaps to multiples of 90. Clockwise from 100: 100 - 10 + 90 = 180. Counter-clockwise
        /// from 100 gives 90. Counter-clockwise from 90 gives 0, and from 0 gives -90, which
        /// SetAngle turns into 270.
        /// </summary>
        public void RotateClampedToMainCardinals(bool clockwise)
        {
            var remainder = _angle % 90f;
            SetAngle(_angle - remainder + (!clockwise ? (remainder > 0 ? 0 : -90f) : 90f));
        }

        // for relocation 
        public void SetRotationAngle(float angle)
        {
            SetAngle(angle);
        }

        /// <summary>
        /// Normalises to [0, 360): 375 becomes 15, and -15 stays -15 after % and becomes 345.
        /// </summary>
        private void SetAngle(float angle)
        {
            _angle = angle % 360;

            if (_angle < 0)
            {
                _angle += 360f;
            }
        }

        /// <summary>
        /// Runs only the box overlap test, without the wall check that OnManualUpdate adds.
        /// </summary>
        public bool CanPlaceHere()
        {
            return CheckByBounds();
        }

        public void UpdateTemplateColor(bool state)
        {
            SetTemplateColor(state ? Color.white : Color.red);
        }

        private void SetTemplateColor(Color color)
        {
            for (var i = 0; i < MaterialsToColor.Length; ++i)
            {
                MaterialsToColor[i].GetInstanceMaterial().color = color;
            }
        }

        /// <summary>
        /// CheckBox is true when any non-trigger collider on the masked layers overlaps the box, so
        /// placement needs no overlap. Example: centre (0, 0.5, 0), extents (1, 0.5, 0.1) and shift
        /// (0, 0, 0.05) give local centre (0, 0.5, 0.05) and extents (1, 0.5, 0.05).
        /// </summary>
        private bool CheckByBounds()
        {
            return !Physics.CheckBox(CachedTransform.TransformPoint(Bounds.center + CenterShift), Bounds.extents - CenterShift, CachedTransform.rotation, -5, QueryTriggerInteraction.Ignore);
        }

        /// <summary>
        /// Copies the template's world pose onto a fresh instance. The Placed message lets
        /// WallFurnitureItemsManager add it to its list. ItemPlacedInRoom carries the room id, or
        /// an empty string when there is no room.
        /// </summary>
        private void PlacePrefab(bool isFree, RoomController parentRoom)
        {
            var newFurnitureItem = AssetResourcesManager.InstantiateFromReferenceScaleSaving(SelectedItem.PrefabsProperties.Prefab);
            var currentPlacedController = newFurnitureItem.GetComponent<WallFurnitureItemPlacedController>();

            currentPlacedController.Initialize(SelectedItem, isFree, parentRoom);
            currentPlacedController.GetCachedTransform().position = CachedTransform.position;
            currentPlacedController.GetCachedTransform().rotation = CachedTransform.rotation;

            EventBus.Instance.Publish(
                Topic.WallFurnitureUpdateEvents,
                new WallFurnitureUpdateMessage(currentPlacedController, WallFurnitureUpdateType.Placed));

            EventBus.Instance.Publish(
                Topic.HouseEvents,
                new BaseEventBusMessage(
                    Topic.HouseEvents,
                    "ItemPlacedInRoom",
                    parentRoom == null ? string.Empty : parentRoom.UniqueId));
        }

        /// <summary>
        /// Work mode is required, so outside work every placement is charged.
        /// </summary>
        private void CheckFreePlacingForThisItem()
        {
            _freePlace = _workMode && _playerQuestManager.CurrentQuest.IsItemForAnyTask(SelectedItem);
        }

        /// <summary>
        /// Format string that GetCurrentPriceFormatText callers fill with the price, giving text
        /// such as "250$".
        /// </summary>
        private string GetCurrentPriceFormatText()
        {
            return "{0}$";
        }
    }
}
