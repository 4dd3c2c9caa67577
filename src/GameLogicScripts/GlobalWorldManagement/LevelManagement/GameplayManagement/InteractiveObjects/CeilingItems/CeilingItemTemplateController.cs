using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using CoreScripts.SoundManagement;
using Firebase.Analytics;
using GameLogicScripts.GameDataManagement.EventBusMessages;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CeilingItems
{
    /// <summary>
    /// Логика для инструмента в руках игрока при установке потолочных предметов.
    /// </summary>
    public class CeilingItemTemplateController : ToolBaseController
    {
        /// <summary>
        /// Размер коллайдера по которому происходит проверка возможности установки объекта.
        /// </summary>
        public Bounds Bounds;

        /// <summary>
        /// Смещение центра коллайдера.
        /// </summary>
        public Vector3 CenterShift;

        /// <summary>
        /// Every material in this list is recoloured each time placement validity flips: white when
        /// the spot is free, red when it is not.
        /// </summary>
        public MaterialLink[] MaterialsToColor;

        private PlayerQuestManager _playerQuestManager;
        private CeilingItemPlacedController _ceilingItemPlacedController;
        /// <summary>
        /// Ceiling heights of the current location, read once in OnInitialize; RoundHeightToCeiling
        /// assumes they are in ascending order.
        /// </summary>
        private List<float> _ceilingsHeightData;
        private CeilingController _currentCeilingController;

        /// <summary>
        /// Seconds left until the next placement probe; counts down in OnManualUpdate.
        /// </summary>
        private float _timer;
        private bool _canPlace;

        private float _angle;

        /// <summary>
        /// Captured when the tool is taken from the pool, so starting or ending a job while holding
        /// it has no effect until it is taken again.
        /// </summary>
        private bool _workMode;
        private bool _freePlace;

        /// <summary>
        /// Runs once, so the template keeps the ceiling heights of the location it was initialized
        /// in.
        /// </summary>
        protected override void OnInitialize()
        {
            _ceilingsHeightData = GlobalWorldController.Instance.GameLocationManager.CurrentLocation.CeilingsData;
        }

        /// <summary>
        /// Resets every per-use field, because pooled instances keep state from their previous use.
        /// </summary>
        public override void OnObjectGetFromPull()
        {
            SelectedItem = ItemBase.ItemBaseNull;
            _ceilingItemPlacedController = null;
            _currentCeilingController = null;
            _angle = 0;
            _canPlace = false;
            _freePlace = false;

            _workMode = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager
                .PlayerWorkController.IsOnWorkNow();

            _playerQuestManager = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager
                .PlayerQuestManager;

            CachedTransform.localEulerAngles = Vector3.zero;
            // Starts red with _canPlace false, so the first valid probe differs and turns the
            // template white.
            SetTemplateColor(Color.red);
        }

        protected override void OnItemSet()
        {
            // The free flag depends on the item, so it is recomputed whenever the item changes.
            CheckFreePlacingForThisItem();
            ShowHint(false);
        }

        /// <summary>
        /// Устанавливает данные для перемещения потолочного предмета.
        /// </summary>
        /// <param name="controller"></param>
        public void SetMoveCeilingItemData(CeilingItemPlacedController controller)
        {
            // Moving reuses the placement flow: with the controller set, PlaceCeilingItem
            // repositions it instead of paying and spawning.
            SetSelectedItem(controller.MainItem);
            _ceilingItemPlacedController = controller;
            SetRotationAngle(_ceilingItemPlacedController.GetCachedTransform().eulerAngles.y);
        }

        /// <summary>
        /// Проверяем каждые 0.1 сек. можно ли разместить объект сюда
        /// Округляем позицию объекта с шагом 0.05
        /// Отображаем подсказку, если игрок смотрит на место для размещения объекта
        /// </summary>
        protected override void OnManualUpdate(float delta)
        {
            // Decrementing inside the condition makes the raycast and box check run about ten
            // times a second instead of every frame.
            if ((_timer -= delta) <= 0)
            {
                _timer = 0.1f;
                if (PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(out RaycastHit hit, 5, -1029,
                        QueryTriggerInteraction.Ignore))
                {
                    Vector3 pos = hit.point;
                    // Snaps down to the 0.05 grid for positive values; C# % keeps the sign, so
                    // negatives snap toward zero. For example, 1.23 becomes 1.20.
                    pos.x -= pos.x % 0.05f;
                    pos.z -= pos.z % 0.05f;

                    // Only a hit on a CeilingController may place; any other surface leaves
                    // canPlace false.
                    _currentCeilingController = hit.collider.gameObject.GetComponent<CeilingController>();
                    bool canPlace;

                    if (_currentCeilingController != null)
                    {
                        // The box is checked where the template now stands.
                        CachedTransform.position = pos;
                        canPlace = CheckByBounds();
                    }
                    else
                    {
                        canPlace = false;
                        // Off a ceiling, the preview is lifted to the next stored ceiling height
                        // so it still reads as hanging.
                        pos.y = RoundHeightToCeiling(pos.y);
                    }

                    CachedTransform.position = pos;
                    
                    // Colour and hint are touched only on a change, not on every probe.
                    if (_canPlace != canPlace)
                    {
                        _canPlace = canPlace;
                        SetTemplateColor(_canPlace ? Color.white : Color.red);

                        // No price hint while moving an item that is already placed, because
                        // moving is free.
                        if (_ceilingItemPlacedController == null)
                        {
                            if (_canPlace)
                            {
                                ShowHint(true, string.Format(GetCurrentPriceFormatText(),
                                    _freePlace ? 0 : SelectedItem.BaseProperties.ShopPrice.Value));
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
        /// Размещает предмет если позиция для размещения это позволяет.
        /// </summary>
        public void PlaceCeilingItem()
        {
            // _canPlace may be up to 0.1 s old, since it is refreshed only by the probe.
            if (!_canPlace)
            {
                return;
            }

            if (_ceilingItemPlacedController != null)
            {
                _ceilingItemPlacedController.PlaceAt(CachedTransform.position, CachedTransform.eulerAngles);
                // After a move, the hands are emptied so the tool is put away.
                EventBus.Instance.Publish(Topic.InventoryEvents,
                    new BaseEventBusMessage(Topic.InventoryEvents, "SelectEmptyHands"));
            }
            else
            {
                if (_workMode)
                {
                    // A free placement is only possible in work mode for an item that a current
                    // task needs.
                    if (_freePlace)
                    {
                        PlacePrefab(true, _currentCeilingController.ParentRoom);
                        SoundManager.Instance.PlayGameFxForced("install_furniture"); 
                        // Rechecked after placing, because the placement may have completed the
                        // task need.
                        CheckFreePlacingForThisItem();
                    }
                    else
                    {
                        // PlayPrice returning false means nothing is placed and no sound is
                        // played.
                        if (HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value))
                        {
                            PlacePrefab(false, _currentCeilingController.ParentRoom);
                            SoundManager.Instance.PlayGameFxForced("install_furniture");
                            SoundManager.Instance.PlayGameFxForced("money");
                        }
                    }
                }
                else
                {
                    if (HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value))
                    {
                        PlacePrefab(false, _currentCeilingController.ParentRoom);

                        SoundManager.Instance.PlayGameFxForced("install_furniture");
                        SoundManager.Instance.PlayGameFxForced("money");

                        // Only paid placements outside a job are logged to analytics.
                        FirebaseAnalytics.LogEvent("PlaceItem",
                            new Parameter("item_name", SelectedItem.Names[0]));
                    }
                }
            }
        }

        /// <summary>
        /// Поворачивает предмет, вращение с шагом в 15 градусов.
        /// * для поворота на 45 градусов, нужно 3 раза повернуть на эту сторону.
        /// <b>* если используете этот метод, то нужно проверить совместима ли
        /// позиция после поворота угла, к примеру 15 градусов и вызвать
        /// проверку после этого, так как тут нет проверки.</b>
        /// </summary>
        /// <param name="clockwise"> По часовой или против часовой стрелки</param>
        public void Rotate(bool clockwise)
        {
            // The result is normalised by SetAngle, so repeated rotations stay in the 0 to 360
            // range.
            SetAngle(_angle + (clockwise ? 15 : -15));
        }

        public void Rotate(float angle)
        {
            SetAngle(_angle + angle);
        }

        /// <summary>
        /// Вместо того, чтобы вручную через кнопку вращать предмет с шагом в 15 градусов,
        /// данный метод вращает на 90 градуса в указанную сторону.
        /// Учитывая что в данный момент угол может быть не 90, а к примеру 15,
        /// то будет поворот от этого угла к следующему кратному 90.
        /// </summary>
        /// <param name="clockwise"></param>
        public void RotateClampedToMainCardinals(bool clockwise)
        {
            // Steps to the next multiple of 90. At 30°, clockwise gives 90 and counter-clockwise
            // gives 0. At 0°, counter-clockwise gives -90, which becomes 270.
            float result = _angle % 90;
            SetAngle(_angle - result + (clockwise ? 90 : result > 0 ? 0 : -90));
        }

        public void SetRotationAngle(float angle)
        {
            SetAngle(angle);
        }

        private void SetAngle(float angle)
        {
            // C# % can return a negative value, so a negative result is wrapped: for example, -15
            // becomes 345.
            _angle = angle % 360;
            if (_angle < 0)
            {
                _angle += 360;
            }

            CachedTransform.localEulerAngles = new Vector3(0, _angle, 0);
        }

        private void SetTemplateColor(Color color)
        {
            for (int i = 0; i < MaterialsToColor.Length; i++)
            {
                MaterialsToColor[i].GetInstanceMaterial().color = color;
            }
        }

        /// <summary>
        /// Проверяет не перекрывается ли какими-то объектами область размещения объекта.
        /// </summary>
        /// <returns></returns>
        private bool CheckByBounds()
        {
            // The box is shrunk by CenterShift, so the shift must not exceed the extents on any
            // axis. Layer mask -5 checks every layer except layer 2, the layer a moved item is put
            // on.
            return !Physics.CheckBox(CachedTransform.TransformPoint(Bounds.center + CenterShift),
                Bounds.extents - CenterShift, CachedTransform.rotation, -5, QueryTriggerInteraction.Ignore);
        }

        /// <summary>
        /// Берет координату и округляет до ближайшего сохраненного значения
        /// высоты потолков на текущей локации.
        /// </summary>
        /// <param name="height"></param>
        /// <returns></returns>
        private float RoundHeightToCeiling(float height)
        {
            // Returns the first height above the input, which is the nearest one only if the list
            // is sorted ascending. Above every stored height, the input is returned unchanged.
            for (int i = 0, length = _ceilingsHeightData.Count; i < length; i++)
            {
                if (_ceilingsHeightData[i] > height)
                {
                    return _ceilingsHeightData[i];
                }
            }

            return height;
        }

        /// <summary>
        /// Размещает префаб в позиции.
        /// </summary>
        /// <param name="isFree"></param>
        /// <param name="parentRoom"></param>
        private void PlacePrefab(bool isFree, RoomController parentRoom)
        {
            // The spawned object must have a CeilingItemPlacedController, or the next line will
            // fail.
            GameObject go =
                AssetResourcesManager.InstantiateFromReferenceScaleSaving(SelectedItem.PrefabsProperties.Prefab);

            CeilingItemPlacedController controller = go.GetComponent<CeilingItemPlacedController>();

            controller.Initialize(SelectedItem, isFree, parentRoom);
            controller.GetCachedTransform().position = CachedTransform.position;
            controller.GetCachedTransform().rotation = CachedTransform.rotation;

            // The manager's list, and so saving and scoring, learns of new items only through this
            // message.
            EventBus.Instance.Publish(Topic.CeilingItemUpdateEvents,
                new CeilingItemUpdateMessage(controller, CeilingItemUpdateType.Placed));

            EventBus.Instance.Publish(Topic.HouseEvents,
                new BaseEventBusMessage(Topic.HouseEvents, "ItemPlacedInRoom",
                    parentRoom ? parentRoom.UniqueId : string.Empty));
        }

        /// <summary>
        /// Проверяет может ли предмет быть размещен бесплатно.
        /// </summary>
        private void CheckFreePlacingForThisItem()
        {
            // Outside work mode, placement is never free.
            _freePlace = _workMode && _playerQuestManager.CurrentQuest.IsItemForAnyTask(SelectedItem);
        }

        private string GetCurrentPriceFormatText()
        {
            return "{0}$";
        }
    }
}
