/*
 * Drives a putty knife held by the player: every quarter or half second it raycasts from the
 * screen centre, judges what is in sight and shows a hint, and while the interact state is on it
 * advances the chosen target's progress on every update. The knife carries one load at a time: a
 * putty bucket fills it, and a wall surface or brick hole empties it. The putty mesh on the blade
 * is shown only while the knife is full. SetInteractiveObject is the one place where the target is
 * swapped, so it cancels the old target, stops its sound and starts the new one. Work begins only
 * once a raycast picks a target again after SetInteractState(true) has cleared the old one.
 */
using UnityEngine;
using CoreScripts.DataManagement.GameUtilitiesManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.ObjectPooling;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.SoundManagement;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers
{
    public class PuttyKnifeToolController : ToolBaseController
    {
        /// <summary>
        /// True once a target has been set through SetInteractiveObject; the branches that refuse
        /// an object set it false, while clearing the target leaves it unchanged.
        /// </summary>
        public bool CanInteract { get; private set; }

        /// <summary>
        /// Set true only when a bucket is accepted as the target, and false when a putty-hole
        /// object is looked at; other branches keep its last value.
        /// </summary>
        public bool CanGetPuttyFromBucket { get; private set; }

        /// <summary>
        /// Renderer of the putty lump on the blade; OnInitialize hides it and
        /// InteractionProgressFinished shows or hides it along with the filled state.
        /// </summary>
        public MeshRenderer KnifePuttyMeshRenderer;

        //state
        private bool _isFilled;

        /// <summary>
        /// Countdown to the next raycast; setting it to zero forces a raycast on the next update.
        /// </summary>
        private float _timer;

        /// <summary>
        /// True while the player holds the interact action; a target starts its interaction only if
        /// it is chosen while this is true.
        /// </summary>
        private bool _isInteractState;
        /// <summary>
        /// Object last hit by the raycast, kept so the same view is not judged twice; it is stored
        /// even when the object is not a valid target.
        /// </summary>
        private GameObject _lineOfSightGameObject;

        /// <summary>
        /// Current target; while it is null, OnManualUpdate advances no progress.
        /// </summary>
        private IBaseWorldInteractiveObject _lineOfSightWorldInteractiveObject;
        /// <summary>
        /// The single InteractionTypes flag the target is worked with, or -1 when no target is set;
        /// InteractionProgressFinished reads it to decide whether the knife empties or fills.
        /// </summary>
        private int _objectInteractiveType;

        /// <summary>
        /// Items applied to surfaces and to brick holes respectively; both are fetched from the
        /// pool once, in OnInitialize.
        /// </summary>
        private ItemBase _puttyWallItem;
        private ItemBase _puttyHoleItem;

        //Sound
        bool _isSoundPlaying = false;
        /// <summary>
        /// Sound key for the current kind of target; it must be set before SetInteractiveObject
        /// starts a target, and it is the name StopGameFx stops.
        /// </summary>
        string _currentSoundName;
        
        /// <summary>
        /// Called from outside when the interact action starts or stops. The target is dropped and
        /// the timer zeroed, so the next update raycasts again, and that fresh selection is what
        /// calls StartInteract when the state is on.
        /// </summary>
        public void SetInteractState(bool interactState)
        {
            _isInteractState = interactState;
            SetInteractiveObject(null, null);
            _timer = 0f;
        }
        /// <summary>
        /// Fetches both putty items by their pool ids and gives the blade's putty mesh the wall
        /// item's material; the mesh starts hidden because the knife starts empty.
        /// </summary>
        protected override void OnInitialize()
        {
            _puttyHoleItem = ItemBasePool.Instance.GetItem("putty_hole");
            _puttyWallItem = ItemBasePool.Instance.GetItem("putty_wall");
            KnifePuttyMeshRenderer.material = AssetResourcesManager.LoadMaterialFromReference(_puttyWallItem.SurfaceProperties.Material);
            KnifePuttyMeshRenderer.gameObject.SetActive(false);
        }

        protected override void OnManualUpdate(float delta)
        {
            _timer -= delta;
            if (_timer <= 0)
            {
                // Raycasts come every 0.25 s while interacting and every 0.5 s otherwise; at 60
                // updates per second that is every 15 or every 30 frames.
                _timer = _isInteractState ? 0.25f : 0.5f;
                UpdateLineOfSightGameObject();
            }

            if (_isInteractState && _lineOfSightWorldInteractiveObject != null)
            {
                // Progress advances on every update, not only on raycast ticks; Interact returns
                // the progress, the UI is told of it, and a value of 1 or more ends the work.
                var state = _lineOfSightWorldInteractiveObject.Interact(delta);
                UiEventsBroadcaster.Instance.Publish(UiEventType.InteractWithObject,
                    new UiEventBase(UiEventType.InteractWithObject, "UpdateInteractProgress", state));

                if (state >= 1f)
                {
                    InteractionProgressFinished();
                }
            }
        }

        /// <summary>
        /// Ends a completed action: the sound stops, a hole target empties the knife, a bucket
        /// target fills it, and then the target is cleared.
        /// </summary>
        private void InteractionProgressFinished()
        {
            //sound
            SoundManager.Instance.StopGameFx(_currentSoundName, 0);
            _isSoundPlaying = false;

            // _objectInteractiveType holds one flag here, so at most one of the two branches runs.
            if (BitmaskHelper.IsSet(_objectInteractiveType, (int)InteractionTypes.PuttyHole))
            {
                _isFilled = false;
                KnifePuttyMeshRenderer.gameObject.SetActive(false);
                _lineOfSightWorldInteractiveObject.FinishInteract();
            }

            if (BitmaskHelper.IsSet(_objectInteractiveType, (int)InteractionTypes.PuttyBucket))
            {
                _isFilled = true;
                KnifePuttyMeshRenderer.gameObject.SetActive(true);
                _lineOfSightWorldInteractiveObject.FinishInteract();
            }
            // Clearing the target also forgets the object in sight, so the next raycast judges
            // that same object again with the new filled state and refreshes the hint.
            SetInteractiveObject(null, null);
        }

        /// <summary>
        /// Picks the target for the object at the screen centre and shows the matching hint. An
        /// object already in sight is skipped, so each case below runs once per change of view,
        /// except where SetInteractState clears the remembered object.
        /// </summary>
        private void UpdateLineOfSightGameObject()
        {
            if (PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(out var hitInfo))
            {
                if (hitInfo.collider != null)
                {
                    if (hitInfo.collider.gameObject == _lineOfSightGameObject)
                        return;
                    // A new object in sight lets the old target go, and stops its sound before
                    // the new one is named.
                    SetInteractiveObject(hitInfo.collider.gameObject, null);
                    // The raycast can hit any collider; only colliders with an
                    // IBaseWorldInteractiveObject component are judged further.
                    var worldInteractive = hitInfo.collider.GetComponent<IBaseWorldInteractiveObject>();
                    if (worldInteractive != null)
                    {
                        var interactType = worldInteractive.InteractiveType;
                        // Objects flagged Yellow are not for this tool; they fall through to the
                        // code that stops interaction and hides the hint.
                        if (!BitmaskHelper.IsSet(interactType, (int)InteractionTypes.Yellow))
                        {
                            string hint;

                            // For putty targets, a surface takes the wall item; failing that, a
                            // brick hole takes the hole item.
                            if (BitmaskHelper.IsSet(interactType, (int)InteractionTypes.PuttyHole))
                            {
                                //sound
                                _currentSoundName = "plastering";

                                CanGetPuttyFromBucket = false;
                                // _lineOfSightGameObject already holds the hit object, set by the
                                // SetInteractiveObject call above.
                                var surface = _lineOfSightGameObject.GetComponent<InteractiveSurface>();
                                if (surface != null)
                                {
                                    // Marks the surface with the putty interaction type before any
                                    // of the checks below.
                                    surface.CurrentInteractionType = (int)InteractionTypes.PuttyHole;
                                    // Passes when the surface is not in the WithHoles state, or
                                    // when CheckHolesIsPuttied returns true; a WithHoles surface
                                    // that fails the check gets the need_plow_holes hint.
                                    if ((surface.CurrentSurfaceState == SurfaceState.WithHoles && surface.CheckHolesIsPuttied()) ||
                                        surface.CurrentSurfaceState != SurfaceState.WithHoles)
                                    {
                                        if (_isFilled)
                                        {
                                            // A WithHoles surface that has passed the check above
                                            // takes the wall putty at once; any other surface must
                                            // accept the item's building part and must not already
                                            // carry the item.
                                            if (surface.CurrentSurfaceState == SurfaceState.WithHoles)
                                            {
                                                SetInteractiveObject(_lineOfSightGameObject, worldInteractive, (int)InteractionTypes.PuttyHole,
                                                    _puttyWallItem);
                                                hint = _lineOfSightWorldInteractiveObject.GetHint((int)InteractionTypes.PuttyHole);
                                            }
                                            else if (_puttyWallItem.SurfaceProperties.BuildingParts.Contains(surface.BuildingPart))
                                            {
                                                // Items are compared by their first name, so a
                                                // surface whose applied item shares that name counts
                                                // as already plugged.
                                                if (_puttyWallItem.Names[0] != surface.AppliedItem.Names[0])
                                                {
                                                    SetInteractiveObject(_lineOfSightGameObject, worldInteractive,
                                                        (int) InteractionTypes.PuttyHole, _puttyWallItem);
                                                    hint = _lineOfSightWorldInteractiveObject.GetHint((int) InteractionTypes.PuttyHole);
                                                }
                                                else
                                                {
                                                    CanInteract = false;
                                                    _lineOfSightWorldInteractiveObject = null;
                                                    hint = "ui-hint_already plugged";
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
                                            CanInteract = false;
                                            _lineOfSightWorldInteractiveObject = null;
                                            hint = "ui-hint_need_get_putty_in_bucket";
                                        }
                                    }
                                    else
                                    {
                                        CanInteract = false;
                                        _lineOfSightWorldInteractiveObject = null;
                                        hint = "ui-hint_need_plow_holes";
                                    }
                                }
                                else
                                {
                                    // With no surface component, the hit object may be a brick
                                    // hole, which takes the hole item unless it is already in
                                    // putty state.
                                    var holeObject = hitInfo.collider.gameObject
                                        .GetComponent<BrickHoleInteractive>();
                                    if (holeObject != null)
                                    {
                                        if (_isFilled)
                                        {
                                            if (!holeObject.InPuttyState)
                                            {
                                                SetInteractiveObject(hitInfo.collider.gameObject, worldInteractive,
                                                    (int)InteractionTypes.PuttyHole, _puttyHoleItem);
                                                hint = _lineOfSightWorldInteractiveObject.GetHint((int)InteractionTypes.PuttyHole);
                                            }
                                            else
                                            {
                                                CanInteract = false;
                                                _lineOfSightWorldInteractiveObject = null;
                                                hint = "ui-hint_already plugged";
                                            }
                                        }
                                        else
                                        {
                                            CanInteract = false;
                                            _lineOfSightWorldInteractiveObject = null;
                                            hint = "ui-hint_need_get_putty_in_bucket";
                                        }
                                    }
                                    else
                                    {
                                        CanInteract = false;
                                        _lineOfSightWorldInteractiveObject = null;
                                        // The object is neither a surface nor a hole, so an empty
                                        // hint is shown.
                                        hint = "";
                                    }
                                }
                            }
                            else if (BitmaskHelper.IsSet(interactType, (int)InteractionTypes.PuttyBucket))
                            {
                                //sound
                                _currentSoundName = "putty_knife_get_putty";

                                // An empty knife can take a load from the bucket; a full one
                                // refuses and turns the interact state off.
                                if (!_isFilled)
                                {
                                    CanGetPuttyFromBucket = true;
                                    SetInteractiveObject(hitInfo.collider.gameObject, worldInteractive, (int)InteractionTypes.PuttyBucket);
                                    hint = _lineOfSightWorldInteractiveObject.GetHint((int)InteractionTypes.PuttyBucket);
                                }
                                else
                                {
                                    CanInteract = false;
                                    // SetInteractState clears the remembered object and zeroes the
                                    // timer, so this object is judged again on the next update.
                                    SetInteractState(false);
                                    hint = "";
                                }
                            }
                            else
                            {
                                CanInteract = false;
                                SetInteractState(false);
                                // PuttyHole is not set in this branch, so the message comes from
                                // the other flags.
                                hint = GetHintMessageWhenCantInteract(interactType);
                            }

                            // ShowHint passes hint through Localization.Get.
                            ShowHint(true, hint);
                            return;
                        }

                        // A Yellow object stops interaction and hides the hint.
                        SetInteractState(false);
                        CanInteract = false;
                        ShowHint(false, null);
                        return;
                    }

                    // A collider with no interactive component is handled the same way as a Yellow
                    // object.
                    SetInteractState(false);
                    CanInteract = false;
                    ShowHint(false, null);
                    return;
                }
            }

            _objectInteractiveType = (int) InteractionTypes.Yellow;
            // When nothing is hit, the target is dropped; the hint shown is left as it was.
            SetInteractiveObject(null, null);
        }

        /// <summary>
        /// The old target's sound is stopped and its interaction cancelled first, then the new
        /// object, target and flag are stored. With the interact state on, the sound starts once
        /// and StartInteract receives the tool's InteractionCoefficient, the flag and the item to
        /// apply. A null target only clears and leaves CanInteract unchanged.
        /// </summary>
        private void SetInteractiveObject(GameObject go, IBaseWorldInteractiveObject interactiveObject, int toolInteractType = -1, ItemBase item = null)
        {
            if (_lineOfSightWorldInteractiveObject != null)
            {
                //sound
                SoundManager.Instance.StopGameFx(_currentSoundName, 0);
                _isSoundPlaying = false;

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
                    //sound
                    if (_isSoundPlaying == false)
                    {
                        SoundManager.Instance.PlayGameFxForced(_currentSoundName, 0, 0.5f, true);
                        _isSoundPlaying = true;
                    }

                    _lineOfSightWorldInteractiveObject.StartInteract(SelectedItem.HandyToolsProperties.InteractionCoefficient, _objectInteractiveType, item);
                }
            }
        }
    }
}
