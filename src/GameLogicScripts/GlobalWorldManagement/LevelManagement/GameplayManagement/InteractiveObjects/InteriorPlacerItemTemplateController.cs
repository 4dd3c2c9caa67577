/*
 * Drives a held preview of an interior item and places the real item onto a matching
 * InteriorPlacer. Ten times a second it casts a ray from the camera center. If the ray hits a
 * placer that accepts the selected item, the preview snaps to that placer's pose, turns white and
 * shows a price hint. Otherwise it follows the hit point on a 0.05 grid at a floor height plus
 * one, turns red and hides the hint. PlaceInteriorItem uses the placer found by the last
 * successful snap. It charges hard currency unless the player is on work and the current quest
 * lists the item.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.SoundManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents
    .PlayerLocationManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView
    .PlayerItemControllers.ToolControllers;
using Firebase.Analytics;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects
    .InteriorPlacerItems
{
    public class InteriorPlacerItemTemplateController : ToolBaseController
    {
        public Vector3 GlobalOrientation = Vector3.up;
        /// <summary>
        /// Colored red or white to show whether the preview is snapped; null entries are skipped.
        /// </summary>
        public MaterialLink[] MaterialsToColor;

        private PlayerQuestManager _playerQuestManager;
        /// <summary>
        /// Read once in OnInitialize. RoundHeightToFloor walks it from the last entry down.
        /// </summary>
        private List<float>        _floorsHeightData;

        /// <summary>
        /// Countdown that limits raycasts to one every 0.1 seconds.
        /// </summary>
        private float            _timer;
        private InteriorPlacer   _currentPlacer;
        /// <summary>
        /// Captured when the item is taken from the pool, and not re-read while the item is held.
        /// </summary>
        private bool             _workMode;
        /// <summary>
        /// Recomputed when an item is set and after each free placement; it is only ever true while
        /// _workMode is true.
        /// </summary>
        private bool             _freePlace;


        #region Item (EntityPc) methods

        protected override void OnInitialize()
        {
            _floorsHeightData = GlobalWorldController.Instance.GameLocationManager.CurrentLocation.FloorsData;
        }

        public override void OnObjectGetFromPull()
        {
            _currentPlacer  = null;
            _freePlace      = false;
            // Work mode and the quest manager are read here; CheckFreePlacingForThisItem depends
            // on both.
            _workMode       = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerWorkController.IsOnWorkNow();
            _playerQuestManager = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerQuestManager;

            // Starts red because no placer has been snapped yet.
            SetTemplateColor(Color.red);
        }


        protected override void OnItemSet()
        {
            // Decides free placement for the newly selected item, then clears any price hint.
            CheckFreePlacingForThisItem();
            ShowHint(false, null);
        }

        #endregion

        #region ITool methods

        protected override void OnManualUpdate(float deltaTime)
        {
            _timer -= deltaTime;
            if (_timer <= 0)
            {
                _timer = 0.1f;
                RaycastHit hit;
                // When the ray misses, position, color, hint and _currentPlacer all keep their
                // last values. A placer snapped earlier therefore stays usable by
                // PlaceInteriorItem.
                if (PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(out hit, 5, -5))
                {
                    var placer = hit.collider.GetComponent<InteriorPlacer>();
                    if (placer != null && placer.IsPlacerForItem(SelectedItem))
                    {
                        _currentPlacer = placer;
                        SetTemplateColor(Color.white);
                        CachedTransform.position    = _currentPlacer.CachedTransform.position;
                        CachedTransform.eulerAngles = _currentPlacer.CachedTransform.eulerAngles;
                        // The hint uses the "{0}$" format, so a price of 150 reads "150$". It
                        // shows 0 when placement is free.
                        ShowHint(true, string.Format(GetCurrentPriceFormatText(), _freePlace ? 0f : SelectedItem.BaseProperties.ShopPrice.Value));
                    }
                    else
                    {
                        _currentPlacer              = null;
                        var newPosition = hit.point;
                        // Snaps down toward zero on a 0.05 grid. For example, x = 1.23 becomes
                        // 1.20, and x = -1.23 becomes -1.20, because C# % keeps the sign of the
                        // dividend.
                        newPosition.x               = newPosition.x - newPosition.x % 0.05f;
                        newPosition.z               = newPosition.z - newPosition.z % 0.05f;
                        // With floors [0, 3] and a hit at y = 2.5, the floor found is 0, so the
                        // preview sits at y = 1.
                        newPosition.y               = RoundHeightToFloor(newPosition.y) + 1f;
                        SetTemplateColor(Color.red);
                        CachedTransform.position    = newPosition;
                        CachedTransform.up          = GlobalOrientation;
                        ShowHint(false, null);
                    }
                }
            }
        }

        #endregion

        public void PlaceInteriorItem()
        {
            // Without a snapped placer, nothing is placed or charged.
            if (_currentPlacer == null)
            {
                return;
            }

            if (_workMode)
            {
                // A free placement charges nothing. Afterwards it re-checks the quest, so the next
                // placement is charged if the quest no longer lists this item.
                if (_freePlace)
                {
                    _currentPlacer.PlaceItemHere(SelectedItem, true, true);
                    CheckFreePlacingForThisItem();
                }
                else if (HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value))
                {
                    _currentPlacer.PlaceItemHere(SelectedItem, false, true);
                    SoundManager.Instance.PlayGameFxForced("money", 0f);
                }
            }
            else
            {
                // Off work, every placement is paid. Only this path logs the "PlaceItem" analytics
                // event, using the item's first name.
                if (HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value))
                {
                    _currentPlacer.PlaceItemHere(SelectedItem, false, true);
                    SoundManager.Instance.PlayGameFxForced("money", 0f);
                    FirebaseAnalytics.LogEvent("PlaceItem", new Parameter("item_name", SelectedItem.Names[0]));
                }
            }
        }

        private void SetTemplateColor(Color color)
        {
            for (int i = 0; i < MaterialsToColor.Length; i++)
            {
                if (MaterialsToColor[i] == null)
                {
                    continue;
                }

                MaterialsToColor[i].GetInstanceMaterial().color = color;
            }
        }

        /// <summary>
        /// Returns the first entry, scanning from the end, that is strictly below the height; the
        /// list must be ascending for that to be the floor beneath. If no entry is lower, the raw
        /// height is returned. For example, floors [0, 3] with height 0 returns 0.
        /// </summary>
        private float RoundHeightToFloor(float height)
        {
            for (int i = _floorsHeightData.Count - 1; i >= 0; i--)
            {
                if (_floorsHeightData[i] < height)
                {
                    return _floorsHeightData[i];
                }
            }

            return height;
        }

        private void CheckFreePlacingForThisItem()
        {
            // The quest is consulted only in work mode; outside work the result is always false.
            _freePlace = _workMode && _playerQuestManager.CurrentQuest.IsItemForAnyTask(SelectedItem);
        }

        private string GetCurrentPriceFormatText()
        {
            return "{0}$";
        }
    }
}
