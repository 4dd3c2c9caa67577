/*
 * Drives the see-through preview of a furniture item held by the player. Every 0.1 seconds it
 * casts a ray from the screen centre, snaps the preview to the hit point and tests a box against
 * the scene to decide whether it may stand there, tinting it white or red and showing a price
 * hint. The same preview serves both placing a new item and moving an already placed
 * FurnitureItemPlacedController, which SetMoveFurnitureData sets up. PlaceFurnitureItem then
 * either moves that item or spawns a new one, charging hard currency unless work mode and the
 * current quest make it free. Rotation is kept as a single yaw angle normalised to 0..360.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.SoundManagement;
using Firebase.Analytics;
using GameLogicScripts.GameDataManagement.EventBusMessages;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems
{
    public class FurnitureItemTemplateController : ToolBaseController
    {
        /// <summary>
        /// Local-space box of the item used by the overlap test; CenterShift moves its centre and
        /// is also subtracted from its extents.
        /// </summary>
        public Bounds    Bounds;
        public Vector3   CenterShift;

        /// <summary>
        /// Materials tinted white when the item can be placed and red when it cannot.
        /// </summary>
        public MaterialLink[] MaterialsToColor;

        private PlayerQuestManager               _playerQuestManager;
        private FurnitureItemPlacedController    _furnitureItemPlacedController;
        /// <summary>
        /// Floor heights of the current location, read once in OnInitialize; used to drop the
        /// preview onto a floor level when the ray hits anything other than a floor.
        /// </summary>
        private List<float>                      _floorsHeightData;
        /// <summary>
        /// Floor under the last ray hit, or null when the hit was not a floor; its ParentRoom
        /// becomes the room of a newly placed item.
        /// </summary>
        private FloorController                   _currentFloorController;
        /// <summary>
        /// Counts down to the next placement check, so the raycast runs about ten times a second
        /// rather than every frame.
        /// </summary>
        private float                            _timer;
        /// <summary>
        /// True only after a check that hit a floor and found the box empty, so PlaceFurnitureItem
        /// can rely on _currentFloorController being set.
        /// </summary>
        private bool                             _canPlace;
        private float                            _angle;
        /// <summary>
        /// Work mode is read once when the preview is taken from the pool, not on every tick.
        /// </summary>
        private bool                             _workMode;
        private bool                             _freePlace;

        protected override void OnInitialize()
        {
            _floorsHeightData = GlobalWorldController.Instance.GameLocationManager.CurrentLocation.FloorsData;
        }

        public override void OnObjectGetFromPull()
        {
            // Clears everything left over from the previous use of this pooled object; the preview
            // starts red until a check passes.
            SelectedItem                   = ItemBase.ItemBaseNull;
            _furnitureItemPlacedController = null;
            _currentFloorController        = null;
            _angle                         = 0f;
            _canPlace                      = false;
            _freePlace                     = false;
            _workMode                      = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerWorkController.IsOnWorkNow();
            _playerQuestManager            = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerQuestManager;
            CachedTransform.localEulerAngles = Vector3.zero;
            SetTemplateColor(Color.red);
        }

        protected override void OnItemSet()
        {
            // Free placing depends on the newly selected item, so it is recomputed before any hint
            // is shown.
            CheckFreePlacingForThisItem();
            ShowHint(false);
        }

        public void SetMoveFurnitureData(FurnitureItemPlacedController controller)
        {
            // Moving reuses the placed item's own item data and starts from its current yaw, so
            // the preview appears turned like the original.
            SetSelectedItem(controller.MainItem);
            _furnitureItemPlacedController = controller;
            SetRotationAngle(_furnitureItemPlacedController.GetCachedTransform().eulerAngles.y);
        }

        protected override void OnManualUpdate(float delta)
        {
            _timer -= delta;
            if (_timer <= 0f)
            {
                _timer = 0.1f;
                
                RaycastHit hit;
                if (PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(out hit, 5f, -1029, QueryTriggerInteraction.Ignore))
                {
                    var point = hit.point;
                    // Snaps x and z to a 0.05 grid, e.g. 1.237 becomes 1.20; C# % keeps the sign
                    // of the dividend, so negative values snap toward zero, e.g. -1.237 becomes
                    // -1.20.
                    point.x = point.x - point.x % 0.05f;
                    point.z = point.z - point.z % 0.05f;
                    
                    _currentFloorController = hit.collider.gameObject.GetComponent<FloorController>();
                    bool result;
                    if (_currentFloorController != null)
                    {
                        // Only a hit on a floor can be valid; the box test then decides.
                        result = CheckByBounds();
                    }
                    else
                    {
                        result = false;
                        // Off a floor the preview still follows the ray, but its height drops to a
                        // floor level so it does not float at the hit point.
                        point.y = RoundHeightToFloor(point.y);
                    }
                    
                    CachedTransform.position = point;
                    // Colour and hint change only when the result flips, not on every check.
                    if (_canPlace != result)
                    {
                        _canPlace = result;
                        SetTemplateColor(_canPlace ? Color.white : Color.red);
                        // The price hint is shown only for new items; moving an existing one costs
                        // nothing here.
                        if (_furnitureItemPlacedController == null)
                        {
                            if (_canPlace)
                            {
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
        }

        public void PlaceFurnitureItem()
        {
            if (!_canPlace)
            {
                return;
            }

            if (_furnitureItemPlacedController != null)
            {
                // Moving repositions the existing item to the preview pose and empties the hands;
                // nothing is paid and no new object is made.
                _furnitureItemPlacedController.PlaceAt(CachedTransform.position, CachedTransform.eulerAngles);
                EventBus.Instance.Publish(Topic.InventoryEvents,
                    new BaseEventBusMessage(Topic.InventoryEvents, "SelectEmptyHands"));

                SoundManager.Instance.PlayGameFxForced("install_furniture");
            }
            else
            {
                if (_workMode)
                {
                    if (_freePlace)
                    {
                        // After a free placement the check runs again, so the next copy is priced
                        // from the quest's state after this placement.
                        PlacePrefab(true, _currentFloorController.ParentRoom);
                        SoundManager.Instance.PlayGameFxForced("install_furniture");
                        CheckFreePlacingForThisItem();
                    }
                    else
                    {
                        // When PayPrice returns false nothing is placed and no sound plays.
                        if (HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value))
                        {
                            PlacePrefab(false, _currentFloorController.ParentRoom);
                            SoundManager.Instance.PlayGameFxForced("install_furniture");
                            SoundManager.Instance.PlayGameFxForced("money");
                        }
                    }
                }
                else
                {
                    if (HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value))
                    {
                        PlacePrefab(false, _currentFloorController.ParentRoom);
                        SoundManager.Instance.PlayGameFxForced("install_furniture");
                        SoundManager.Instance.PlayGameFxForced("money");

                        // Only purchases made outside work mode are logged, under the item's first
                        // name.
                        FirebaseAnalytics.LogEvent("PlaceItem", new Parameter("item_name", SelectedItem.Names[0]));
                    }
                }
            }
        }

        /// <summary>
        /// Places at the current preview pose without the _canPlace check and without any payment.
        /// </summary>
        public void PlaceFree(bool isFree, RoomController parentRoomController)
        {
            PlacePrefab(isFree, parentRoomController);
        }

        /// <summary>
        /// Runs the box test at the current pose without changing _canPlace or the colour.
        /// </summary>
        public bool CanPlaceHere() => CheckByBounds();

        public void UpdateTemplateColor(bool state)
        {
            SetTemplateColor(state ? Color.white : Color.red);
        }

        public void Rotate(bool clockwise)
        {
            // Fixed 15 degree steps, e.g. 350 turned clockwise becomes 365, which SetAngle wraps
            // to 5.
            SetAngle(_angle + (clockwise ? 15f : -15f));
        }
        
        public void Rotate(float angle)
        {
            SetAngle(_angle + angle);
        }

        public void RotateClampedToMainCardinals(bool clockwise)
        {
            // _angle stays in 0..360, so angleRest is in 0..90. Clockwise goes to the next
            // multiple of 90, e.g. 100 to 180 and 90 to 180. Counterclockwise drops to the
            // multiple below when the angle is off one, e.g. 100 to 90, and by a full 90 when it
            // is on one, e.g. 0 to -90, which wraps to 270.
            float angleRest = _angle % 90;
            SetAngle(_angle - angleRest + (clockwise ? 90 : angleRest > 0 ? 0 : -90));
        }

        public void SetRotationAngle(float angle)
        {
            SetAngle(angle);
        }

        private void SetAngle(float angle)
        {
            // % keeps the sign, so a negative result is lifted into 0..360, e.g. -15 becomes 345.
            _angle = angle % 360;
            if (_angle < 0)
            {
                _angle += 360;
            }
            CachedTransform.localEulerAngles = new Vector3(0, _angle, 0);
        }

        private void SetTemplateColor(Color color)
        {
            // Tints every linked material in turn; an empty array leaves the preview untinted.
            for (var i = 0; i < MaterialsToColor.Length; i++)
            {
                MaterialsToColor[i].GetInstanceMaterial().color = color;
            }
        }

        /// <summary>
        /// True when no non-trigger collider in the layers of mask -5 overlaps a box placed at the
        /// world position of the shifted bounds centre, turned with the preview, with half-size
        /// Bounds.extents minus CenterShift.
        /// </summary>
        private bool CheckByBounds() => !Physics.CheckBox((CachedTransform.TransformPoint(Bounds.center + CenterShift)), Bounds.extents - CenterShift, CachedTransform.rotation, -5, QueryTriggerInteraction.Ignore);

        private float RoundHeightToFloor(float height)
        {
            // Scans from the last entry back and returns the first height below the given one;
            // with heights listed lowest first, e.g. {0, 3, 6} and 4.2, it gives 3. When no height
            // is lower, the input is returned unchanged.
            for (int i = _floorsHeightData.Count - 1; i >= 0; i--)
            {
                if (_floorsHeightData[i] < height)
                {
                    return _floorsHeightData[i];
                }
            }

            return height;
        }

        private void PlacePrefab(bool isFree, RoomController parentRoomController)
        {
            // Creates the placed object with no parent, then copies the preview's position and
            // rotation onto it.
            GameObject go = AssetResourcesManager.InstantiateFromReferenceScaleSaving(SelectedItem.PrefabsProperties.Prefab, null);
            FurnitureItemPlacedController placedItemController = go.GetComponent<FurnitureItemPlacedController>();
            placedItemController.Initialize(SelectedItem, isFree, parentRoomController);
            placedItemController.GetCachedTransform().position = CachedTransform.position;
            placedItemController.GetCachedTransform().rotation = CachedTransform.rotation;
            
            // The Placed message is what adds the new item to FurnitureItemsManager's list; the
            // house message carries the room id, or an empty string when there is no room.
            EventBus.Instance.Publish(Topic.FurnitureUpdateEvents, new FurnitureUpdateMessage(placedItemController, FurnitureUpdateType.Placed));
            EventBus.Instance.Publish(Topic.HouseEvents, new BaseEventBusMessage(Topic.HouseEvents, "ItemPlacedInRoom", parentRoomController != null ? parentRoomController.UniqueId : string.Empty));
        }

        private void CheckFreePlacingForThisItem()
        {
            // Free only in work mode, and only when the current quest has a task for this item.
            _freePlace = _workMode && _playerQuestManager.CurrentQuest.IsItemForAnyTask(SelectedItem);
        }

        private string GetCurrentPriceFormatText()
        {
            // {0} takes the price, e.g. 120 shows as 120$.
            return "{0}$";
        }
    }
}
