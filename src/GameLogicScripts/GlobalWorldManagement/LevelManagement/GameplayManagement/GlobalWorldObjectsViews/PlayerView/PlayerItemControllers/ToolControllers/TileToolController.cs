/*
 * Controls a held tile item. It raycasts from the screen centre every 0.25 s while interacting and
 * every 0.5 s otherwise, accepts surfaces the tile may cover, shows a hint with the price, and
 * advances the target's progress on every update while the interact state is on. Finishing charges
 * the item's shop price through HardCurrency, unless the player is at work and the current quest
 * uses this item, in which case placing is free. OnObjectGetFromPull must run before OnItemSet,
 * because the free-placing check reads the work state and quest manager cached there.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.SoundManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers
{
    public class TileToolController : ToolBaseController
    {
        /// <summary>
        /// True for any tile surface the item may cover, even when money is short, so on its own it
        /// does not mean a target is set.
        /// </summary>
        public bool CanInteract { get; private set; }

        /// <summary>
        /// True when placing is free or total money is at least the shop price; it is recomputed
        /// for each new object in sight and stays false for objects that are not valid.
        /// </summary>
        public bool IsEnoughMoney { get; private set; }

        public Transform TilePuttyTransform;

        //cache
        private PlayerQuestManager _playerQuestManager;

        //State
        private GameObject _lineOfSightGameObject;
        private IBaseWorldInteractiveObject _lineOfSightWorldInteractiveObject;
        private float _timer;
        /// <summary>
        /// True while the player holds the interact action; a target starts only if it is chosen
        /// while this is true.
        /// </summary>
        private bool _isInteractState;
        /// <summary>
        /// Work state cached when the object leaves the pool; the free-placing check needs it.
        /// </summary>
        private bool _workMode;
        /// <summary>
        /// True when placing costs nothing, that is, when work mode is on and the current quest
        /// uses the selected item.
        /// </summary>
        private bool _freePlace;
        /// <summary>
        /// The flag the target is worked with, or -1 when there is none.
        /// </summary>
        private int _objectInteractiveType;
        /// <summary>
        /// First child renderer, found once and given the material of each selected item.
        /// </summary>
        private MeshRenderer _tileRenderer;
        /// <summary>
        /// Dropping the target and zeroing the timer makes the next update raycast again; that new
        /// selection calls StartInteract when the state is on.
        /// </summary>
        public void SetInteractState(bool interactState)
        {
            _isInteractState = interactState;
            SetInteractiveObject(null, null);
            _timer = 0f;
        }

        /// <summary>
        /// Runs on every item change: free placing is checked again for the new item, and the tile
        /// mesh takes the item's surface material.
        /// </summary>
        protected override void OnItemSet()
        {
            CheckFreePlacingForThisItem();
            if (_tileRenderer == null)
            {
                _tileRenderer = GetComponentInChildren<MeshRenderer>();
            }
            _tileRenderer.material = AssetResourcesManager.LoadMaterialFromReference(SelectedItem.SurfaceProperties.Material);
        }

        /// <summary>
        /// Resets free placing and caches the work state and the quest manager each time the object
        /// leaves the pool.
        /// </summary>
        public override void OnObjectGetFromPull()
        {
            _freePlace = false;
            _workMode = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerWorkController.IsOnWorkNow();
            _playerQuestManager = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerQuestManager;
        }

        /// <summary>
        /// Hides the hint and forgets the target directly, without calling CancelInteract.
        /// </summary>
        public override void OnObjectPulled()
        {
            ShowHint(false, null);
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
                // The target reports progress on every update and the UI is told of it; a value of
                // 1 or more leads to payment and completion.
                var state = _lineOfSightWorldInteractiveObject.Interact(delta);
                UiEventsBroadcaster.Instance.Publish(UiEventType.InteractWithObject, 
                    new UiEventBase(UiEventType.InteractWithObject, "UpdateInteractProgress", state));
                if (state >= 1f)
                {
                    FinishInteract();
                }
            }
        }

        /// <summary>
        /// At work with free placing, the tile is laid without charge and free placing is checked
        /// again, since the quest may no longer need the item. Otherwise PayPrice must succeed; if
        /// it returns false, nothing changes here.
        /// </summary>
        private void FinishInteract()
        {
            if(_workMode)
            {
                if(_freePlace)
                {
                    _lineOfSightWorldInteractiveObject.FinishInteract();
                    SetInteractiveObject(null, null);
                    CheckFreePlacingForThisItem();
                }
                else if(HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value))
                {
                    _lineOfSightWorldInteractiveObject.FinishInteract();
                    SetInteractiveObject(null, null);
                    SoundManager.Instance.PlayGameFxForced("money");
                }
            }
            else if(HardCurrency.Instance.PayPrice(SelectedItem.BaseProperties.ShopPrice.Value))
            {
                _lineOfSightWorldInteractiveObject.FinishInteract();
                SetInteractiveObject(null, null);
                SoundManager.Instance.PlayGameFxForced("money");
            }
        }

        /// <summary>
        /// Judges the object in sight only when it changes. Objects that are not valid targets are
        /// forgotten at the end of the method, so they are judged again on every scan.
        /// </summary>
        private void UpdateLineOfSightGameObject()
        {
            if (PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(out var hitInfo))
            {
                if (hitInfo.collider != null)
                {
                    if (hitInfo.collider.gameObject == _lineOfSightGameObject)
                        return;
                    // A new object in sight lets the old target go.
                    SetInteractiveObject(hitInfo.collider.gameObject, null);
                    // Cleared for each new object, and set again only for interactive objects
                    // without the Yellow flag.
                    IsEnoughMoney = false;
                    var worldInteractive = hitInfo.collider.GetComponent<IBaseWorldInteractiveObject>();
                    if (worldInteractive != null)
                    {
                        var interactType = worldInteractive.InteractiveType;
                        if (!BitmaskHelper.IsSet(interactType, (int)InteractionTypes.Yellow))
                        {
                            // For example, a price of 30 with 25 in total gives false unless
                            // placing is free.
                            IsEnoughMoney = _freePlace || HardCurrency.Instance.GetTotalMoneyAmount() >= SelectedItem.BaseProperties.ShopPrice.Value;
                            string hint;
                            if (BitmaskHelper.IsSet(worldInteractive.InteractiveType, (int)InteractionTypes.Tile))
                            {
                                var surface = _lineOfSightGameObject.GetComponent<InteractiveSurface>();
                                if (surface != null)
                                {
                                    // The item must allow the surface's building part before the
                                    // holes and applied-item checks are made.
                                    if (SelectedItem.SurfaceProperties.BuildingParts.Contains(surface.BuildingPart))
                                    {
                                        surface.CurrentInteractionType = (int)InteractionTypes.Tile;
                                        // Passes when the surface is not in the WithHoles state,
                                        // or when CheckHolesIsPuttied returns true.
                                        if ((surface.CurrentSurfaceState == SurfaceState.WithHoles && surface.CheckHolesIsPuttied()) ||
                                        surface.CurrentSurfaceState != SurfaceState.WithHoles)
                                        {
                                            if(surface.CurrentSurfaceState == SurfaceState.WithHoles)
                                            {
                                                // Without enough money the target is not set, yet
                                                // CanInteract becomes true and the price hint still
                                                // shows.
                                                if(IsEnoughMoney)
                                                {
                                                    SetInteractiveObject(_lineOfSightGameObject, worldInteractive,
                                                        (int)InteractionTypes.Tile, SelectedItem);
                                                }
                                                CanInteract = true;
                                                // The format is {1} {0}$, so hint text T with a
                                                // price of 40 reads T 40$, or T 0$ when placing is
                                                // free.
                                                hint = string.Format(GetCurrentPriceFormatText(), _freePlace ? 0 : SelectedItem.BaseProperties.ShopPrice.Value,
                                                    Localization.Get(worldInteractive.GetHint((int)InteractionTypes.Tile)));
                                            }
                                            else if (SelectedItem.Names[0] != surface.AppliedItem.Names[0])
                                            {
                                                if(IsEnoughMoney)
                                                {
                                                    SetInteractiveObject(_lineOfSightGameObject, worldInteractive,
                                                        (int)InteractionTypes.Tile, SelectedItem);
                                                }
                                                CanInteract = true;
                                                hint = string.Format(GetCurrentPriceFormatText(), _freePlace ? 0 : SelectedItem.BaseProperties.ShopPrice.Value,
                                                    Localization.Get(worldInteractive.GetHint((int)InteractionTypes.Tile)));
                                            }
                                            else
                                            {
                                                // Items with the same first name count as a tile
                                                // already laid.
                                                CanInteract = false;
                                                hint = "ui-hint_tile_is_already_laid";
                                            }                                         
                                        }
                                        else
                                        {
                                            CanInteract = false;
                                            hint = "ui-hint_need_plow_holes";
                                        }
                                    } 
                                    else
                                    {
                                        CanInteract = false;
                                        hint = "ui-hint_cant_apply_here";
                                    }
                                }
                                else
                                {
                                    // Not a surface, so an empty hint is shown.
                                    CanInteract = false;
                                    hint = "";
                                }
                            }
                            else
                            {
                                // The object is interactive but takes no tile, so the hint names
                                // what it needs.
                                CanInteract = false;
                                hint = GetHintMessageWhenCantInteract(interactType);
                            }

                            ShowHint(true, hint);
                            return;
                        }
                    }

                    // Reached for Yellow objects and for colliders without an interactive
                    // component; the end of the method then hides the hint and drops the
                    // remembered object.
                    _lineOfSightWorldInteractiveObject = null;
                    CanInteract = false;
                }
            }

            // Also reached when nothing is hit.
            ShowHint(false, null);
            _objectInteractiveType = (int)InteractionTypes.Yellow;
            SetInteractiveObject(null, null);
        }

        /// <summary>
        /// Cancels the previous target before storing the new one. A non-null target sets
        /// CanInteract and, with the interact state on, starts at once with the item's
        /// InteractionCoefficient, the flag and the item to lay.
        /// </summary>
        private void SetInteractiveObject(GameObject go, IBaseWorldInteractiveObject interactiveObject, int toolInteractType = -1, ItemBase item = null)
        {
            if (_lineOfSightWorldInteractiveObject != null)
            {
                _lineOfSightWorldInteractiveObject.CancelInteract();
            }
            _objectInteractiveType = toolInteractType;
            _lineOfSightGameObject = go;
            _lineOfSightWorldInteractiveObject = interactiveObject;
            if (_lineOfSightWorldInteractiveObject != null)
            {
                CanInteract = true;
                if(_isInteractState)
                {
                    _lineOfSightWorldInteractiveObject.StartInteract(SelectedItem.HandyToolsProperties.InteractionCoefficient, 
                        _objectInteractiveType, item);
                }
            }
        }

        /// <summary>
        /// _playerQuestManager is read only when _workMode is true, because &amp;&amp; stops on
        /// false.
        /// </summary>
        private void CheckFreePlacingForThisItem()
        {
            _freePlace = _workMode && _playerQuestManager.CurrentQuest.IsItemForAnyTask(SelectedItem);
        }

        private string GetCurrentPriceFormatText()
        {
            // {1} is the hint text and {0} is the price.
            return "{1} {0}$";
        }
    }
}
