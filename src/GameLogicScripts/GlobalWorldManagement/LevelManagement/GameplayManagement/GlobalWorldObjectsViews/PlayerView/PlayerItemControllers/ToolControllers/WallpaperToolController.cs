/*
 * Drives the wallpaper tool. It shows the selected item's material on its own mesh and scans the
 * centre of the camera view on a timer. From the surface under the crosshair it decides whether
 * wallpaper can go on and at what price. In interact state it advances the surface's interaction
 * until progress reaches 1 and then charges the price. Work mode and the quest manager are read
 * when the tool is taken from the pool, and OnItemSet then works out whether the current quest
 * makes this item free. Target changes go through SetInteractiveObject, which cancels the old
 * interaction and its loop sound before storing the new target.
 */
using System.Linq;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.SoundManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using InteractiveType = GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.InteractionTypes;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers
{
    public class WallpaperToolController : ToolBaseController
    {
        private PlayerQuestManager _playerQuestManager;

        private GameObject _lineOfSightGameObject;

        private IBaseWorldInteractiveObject _lineOfSightWorldInteractiveObject;

        private float _timer;

        private bool _isInteractState;

        /// <summary>
        /// _workMode is read from the player's work controller on pool fetch. _freePlace is true
        /// only in work mode when the current quest has a task for the selected item; in that case
        /// the hint shows a price of 0 and no price is charged.
        /// </summary>
        private bool _workMode;
        private bool _freePlace;

        private int _objectInteractiveType;

        private MeshRenderer _walpaperRenderer;

        public bool CanInteract { get; private set; }

        /// <summary>
        /// True when placement is free or the total money is at least the item's shop price; a
        /// price of 50 with 40 in hand gives false.
        /// </summary>
        public bool IsEnoughMoney { get; private set; }

        public void SetInteractState(bool interactState)
        {
            _isInteractState = interactState;
            SetInteractiveObject(null, null);
            _timer = 0.0f;
        }

        protected override void OnItemSet()
        {
            // Recomputed for each new item, since free placement depends on the item. It reads
            // _workMode and the quest manager, which OnObjectGetFromPull sets.
            CheckFreePlacingForThisItem();

            // The renderer is looked up among the children once and reused for later items.
            if (_walpaperRenderer == null)
                _walpaperRenderer = GetComponentInChildren<MeshRenderer>();

            _walpaperRenderer.material = AssetResourcesManager.LoadMaterialFromReference(SelectedItem.SurfaceProperties.Material);
        }

        public override void OnObjectGetFromPull()
        {
            _freePlace = false;
            _workMode = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerWorkController.IsOnWorkNow();
            _playerQuestManager = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerQuestManager;
        }

        public override void OnObjectPulled()
        {
            ShowHint(false);
            
            _lineOfSightGameObject = null;
            _lineOfSightWorldInteractiveObject = null;
        }

        protected override void OnManualUpdate(float delta)
        {
            _timer -= delta;

            if (_timer <= 0)
            {
                _timer = _isInteractState ? 0.25f : 0.5f;
                UpdateLineOfSightGameObject();
            }

            if (_isInteractState && _lineOfSightWorldInteractiveObject != null)
            {
                var progress = _lineOfSightWorldInteractiveObject.Interact(delta);
                UiEventsBroadcaster.Instance.Publish(UiEventType.InteractWithObject,
                    new UiEventBase(UiEventType.InteractWithObject, "UpdateInteractProgress", progress));
                if (progress >= 1.0f)
                {
                    FinishInteract();
                }
            }
        }

        private void FinishInteract()
        {
            // The loop sound stops as soon as progress is complete, whether or not the price is
            // then paid.
            SoundManager.Instance.StopGameFx("wallpaper_interaction");
            
            // In work mode a free item finishes without payment. Otherwise, in both modes, the
            // surface is finished only when PayPrice returns true, and then the money sound plays.
            if (_workMode)
            {
                //Free placing logic for quest work mode
                if (_freePlace)
                {
                    _lineOfSightWorldInteractiveObject.FinishInteract();
                    SetInteractiveObject(null, null);

                    // Free placement is checked again after each free paste, so the next paste is
                    // free only if the quest still reports a task for this item.
                    CheckFreePlacingForThisItem();
                }
                else if (HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value))
                {
                    _lineOfSightWorldInteractiveObject.FinishInteract();
                    SetInteractiveObject(null, null);
                    SoundManager.Instance.PlayGameFxForced("money");
                }
            }
            else //Simple work mode
            {
                if (HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value))
                {
                    _lineOfSightWorldInteractiveObject.FinishInteract();
                    SetInteractiveObject(null, null);
                    SoundManager.Instance.PlayGameFxForced("money");
                }
            }
        }

        private void UpdateLineOfSightGameObject()
        {
            // Evaluates the object under the crosshair and sets CanInteract and the hint. It makes
            // the object the target only when it is an allowed, ready surface and the player can
            // pay.
            RaycastHit hit;
            if (PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(out hit, 5f)
                && (hit.collider != null))
            {
                // Aiming at the same object keeps the current target and hint. Finishing an
                // interaction or changing the interact state clears _lineOfSightGameObject, so the
                // same surface is evaluated again afterwards.
                if (hit.collider.gameObject == _lineOfSightGameObject)
                {
                    return;
                }

                // A new object in sight lets the old target go.
                SetInteractiveObject(hit.collider.gameObject, null);
                // The call just above stored the hit object without a target, which is what the
                // surface lookup below reads from _lineOfSightGameObject. The money flag starts
                // false for each new object.
                IsEnoughMoney = false;

                var interactiveObject = hit.collider.GetComponent<IBaseWorldInteractiveObject>();
                if (interactiveObject != null)
                {
                    var interactiveType = interactiveObject.InteractiveType;
                    if (!interactiveType.IsSet((int)InteractiveType.Tool))
                    {
                        IsEnoughMoney = _freePlace || !(HardCurrency.Instance.GetTotalMoneyAmount() < SelectedItem.BaseProperties.ShopPrice.Value);

                        string resultHint;
                        if (interactiveObject.InteractiveType.IsSet((int) InteractiveType.ApplyWidth))
                        {
                            var widthSurface = _lineOfSightGameObject.GetComponent<InteractiveSurface>();
                            if (widthSurface != null)
                            {
                                widthSurface.CurrentInteractionType = (int) InteractiveType.ApplyWidth;

                                if (SelectedItem.SurfaceProperties.BuildingParts.Contains(widthSurface.BuildingPart))
                                {
                                    // A surface with holes passes only once its holes are puttied;
                                    // a surface in any other state passes straight away.
                                    if ((widthSurface.CurrentSurfaceState == SurfaceState.WithHoles && widthSurface.CheckHolesIsPuttied())
                                        || widthSurface.CurrentSurfaceState != SurfaceState.WithHoles)
                                    {
                                        // A puttied surface takes any wallpaper. A surface without
                                        // holes takes it only when the first name of its applied
                                        // item differs from the selected one, so pasting the same
                                        // wallpaper again is refused.
                                        if (widthSurface.CurrentSurfaceState == SurfaceState.WithHoles)
                                        {
                                            // Without enough money no target is set, yet
                                            // CanInteract is still set to true and the hint still
                                            // shows the price.
                                            if (IsEnoughMoney)
                                            {
                                                SetInteractiveObject(_lineOfSightGameObject, interactiveObject,
                                                    (int) InteractiveType.ApplyWidth, SelectedItem);
                                            }
                                            CanInteract = true;
                                            // With the format "{1} {0}$", a price of 30 and hint
                                            // text X give "X 30$"; with free placement they give
                                            // "X 0$".
                                            resultHint = string.Format(GetCurrentPriceFormatText(), 
                                                _freePlace ? 0: SelectedItem.BaseProperties.ShopPrice.Value,
                                                Localization.Get(interactiveObject.GetHint((int)InteractiveType.ApplyWidth)));
                                        }
                                        else if (SelectedItem.Names[0] != widthSurface.AppliedItem.Names[0])
                                        {
                                            if (IsEnoughMoney)
                                            {
                                                SetInteractiveObject(_lineOfSightGameObject, interactiveObject,
                                                    (int) InteractiveType.ApplyWidth, SelectedItem);
                                            }
                                            CanInteract = true;
                                            resultHint = string.Format(GetCurrentPriceFormatText(), 
                                                _freePlace ? 0: SelectedItem.BaseProperties.ShopPrice.Value,
                                                Localization.Get(interactiveObject.GetHint((int)InteractiveType.ApplyWidth)));
                                        }
                                        else
                                        {
                                            CanInteract = false;
                                            resultHint = Localization.Get("ui-hint_wallpaper_already_pasted");
                                        }
                                    }
                                    else
                                    {
                                        CanInteract = false;
                                        resultHint = Localization.Get("ui-hint_need_plow_holes");
                                    }
                                }
                                else
                                {
                                    CanInteract = false;
                                    resultHint = Localization.Get("ui-hint_cant_apply_here");
                                }
                            }
                            else
                            {
                                CanInteract = false;
                                resultHint = "";
                            }
                        }
                        else
                        {
                            CanInteract = false;
                            resultHint = GetHintMessageWhenCantInteract(interactiveType);
                        }

                        ShowHint(true, resultHint);
                        return;
                    }
                }

                // Reached when the object has no interactive component or is flagged as a tool.
                // The target reference is dropped and CanInteract cleared before the code falls
                // through to hide the hint.
                _lineOfSightWorldInteractiveObject = null;
                CanInteract = false;
            }

            // A miss, or a hit with no collider, also ends here. The final call clears the stored
            // game object, so aiming back at an object evaluates it again.
            ShowHint(false);
            _objectInteractiveType = (int) InteractiveType.Tool;
            SetInteractiveObject(null, null);
        }

        private void SetInteractiveObject(GameObject go, IBaseWorldInteractiveObject interactiveObject, int toolInteractType = -1, ItemBase item = null)
        {
            // Any previous target has its loop sound stopped and its interaction cancelled before
            // the new one is stored.
            if (_lineOfSightWorldInteractiveObject != null)
            {
                SoundManager.Instance.StopGameFx("wallpaper_interaction");
                _lineOfSightWorldInteractiveObject.CancelInteract();
            }

            _objectInteractiveType = toolInteractType;
            _lineOfSightGameObject = go;
            _lineOfSightWorldInteractiveObject = interactiveObject;

            if (_lineOfSightWorldInteractiveObject != null)
            {
                CanInteract = true;
                if (_isInteractState)
                {
                    SoundManager.Instance.PlayGameFxForced("wallpaper_interaction");
                    _lineOfSightWorldInteractiveObject.StartInteract(SelectedItem.HandyToolsProperties.InteractionCoefficient, 
                        _objectInteractiveType, item);
                }
            }
        }

        private void CheckFreePlacingForThisItem()
        {
            // The short-circuit on _workMode means the quest manager is read only in work mode.
            _freePlace = _workMode && _playerQuestManager.CurrentQuest.IsItemForAnyTask(SelectedItem);
        }

        /// <summary>
        /// Argument 0 is the price and argument 1 the localized hint, so the hint comes first in
        /// the text.
        /// </summary>
        private string GetCurrentPriceFormatText()
        {
            return "{1} {0}$";
        }
    }
}
