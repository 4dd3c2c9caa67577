/*
 * Controls a paint roller that is filled at paint buckets and spent on surfaces. On each raycast
 * tick, UpdateLineOfSightGameObject reads the type bits of the object in view (64 for a surface,
 * 128 for a bucket, and bit 1 as nothing usable). It sets CanInteract and CanGetPaintFromBucket
 * and shows a hint. While interact state is on, OnManualUpdate feeds progress to the target. A
 * finished bucket refills _retriesLeft and tints the roller, and a finished surface spends one
 * retry. During surface progress, colour and scale blend toward the targets that
 * RecalcPaintRollerTargetScaleAndColor stores.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using DG.Tweening;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers
{
  public class PaintRollerToolController : ToolBaseController
  {
    /// <summary>
    /// Its material tint and scale are the roller's visible state: white at scale one when empty,
    /// and the paint colour at _maxScale right after a fill.
    /// </summary>
    public MeshRenderer RollerMeshRenderer;
    /// <summary>
    /// _maxRetries is the item's InteractionCoefficient truncated to int; for example, 3.8 gives 3
    /// surface uses per fill. _retriesLeft counts down from it and starts at 0, so a new roller
    /// must visit a bucket first.
    /// </summary>
    private int _maxRetries = 1;
    private int _retriesLeft;
    private float _timer;
    private bool _isInteractState;
    private GameObject _lineOfSightGameObject;
    private IBaseWorldInteractiveObject _lineOfSightWorldInteractiveObject;
    /// <summary>
    /// Holds the type chosen for the current target: 64, 128, or -1 when there is none.
    /// OnManualUpdate and InteractionProgressFinished branch on it.
    /// </summary>
    private int _objectInteractiveType;
    private Material _rollerMaterial;
    private GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ItemBase _currentPaintItem;
    private Color _currentPaintColor = Color.cyan;
    /// <summary>
    /// These are the endpoints of the blend applied while a surface is painted; progress picks the
    /// point between them.
    /// </summary>
    private Color _targetColorAfterRetry;
    private Vector3 _targetScaleAfterRetry;
    private Color _colorBeforeRetry;
    private Vector3 _scaleBeforeRetry;
    private Vector3 _maxScale = new Vector3(1f, 1.5f, 1.5f);

    /// <summary>
    /// Both flags are set during raycast evaluation. CanGetPaintFromBucket becomes true only for a
    /// usable bucket and false when a surface is seen.
    /// </summary>
    public bool CanGetPaintFromBucket { get; private set; }

    public bool CanInteract { get; private set; }

    public void SetInteractState(bool interactState)
    {
      this._isInteractState = interactState;
      this.SetInteractiveObject((GameObject) null, (IBaseWorldInteractiveObject) null);
      this._timer = 0.0f;
    }

    protected override void OnInitialize()
    {
      // Renderer.material gives this renderer its own material instance, so tinting the roller
      // leaves other objects that share the material unchanged.
      this._rollerMaterial = (Material) ((Renderer) this.RollerMeshRenderer).material;
      this._rollerMaterial.color = Color.white;
      this._retriesLeft = 0;
      ((Component) this.RollerMeshRenderer).gameObject.transform.localScale = Vector3.one;
    }

    protected override void OnItemSet()
    {
      this._maxRetries = (int) this.SelectedItem.HandyToolsProperties.InteractionCoefficient;
    }

    protected override void OnManualUpdate(float delta)
    {
      this._timer -= delta;
      if ((double) this._timer <= 0.0)
      {
        this._timer = !this._isInteractState ? 0.5f : 0.25f;
        this.UpdateLineOfSightGameObject();
      }
      if (!this._isInteractState || this._lineOfSightWorldInteractiveObject == null)
        return;
      float a = this._lineOfSightWorldInteractiveObject.Interact(delta);
      UiEventsBroadcaster.Instance.Publish(UiEventType.InteractWithObject, new UiEventBase(UiEventType.InteractWithObject, "UpdateInteractProgress", (object) a));
      if ((double) a >= 1.0)
      {
        this.InteractionProgressFinished();
      }
      else
      {
        // Colour and scale follow progress only for surfaces, and only while progress is above 0.
        // For example, a = 0.5 puts the roller halfway between the stored before and after values.
        if (!BitmaskHelper.IsSet(this._objectInteractiveType, 64) || (double) a <= 0.0)
          return;
        this._rollerMaterial.color = Color.Lerp(this._colorBeforeRetry, this._targetColorAfterRetry, a);
        ((Component) this.RollerMeshRenderer).transform.localScale = Vector3.Lerp(this._scaleBeforeRetry, this._targetScaleAfterRetry, a);
      }
    }

    private void InteractionProgressFinished()
    {
      // A finished surface costs one retry.
      if (BitmaskHelper.IsSet(this._objectInteractiveType, 64))
      {
        --this._retriesLeft;
        this._lineOfSightWorldInteractiveObject.FinishInteract();
      }
      // A finished bucket copies its paint, tweens the roller to that colour and _maxScale over
      // 0.2 s with DOTween, and refills retries to the maximum.
      if (BitmaskHelper.IsSet(this._objectInteractiveType, 128))
      {
        this.GetColorFromBucket();
        this._lineOfSightWorldInteractiveObject.FinishInteract();
        this._rollerMaterial.DOColor(this._currentPaintColor, 0.2f);
        ((Component) this.RollerMeshRenderer).gameObject.transform.DOScale(this._maxScale, 0.2f);
        this._retriesLeft = this._maxRetries;
      }
      // The target and the seen GameObject are cleared in both cases, so the next raycast
      // evaluates the same object afresh.
      this.SetInteractiveObject((GameObject) null, (IBaseWorldInteractiveObject) null);
    }

    private void GetColorFromBucket()
    {
      // Only a PaintBucketInteractive target supplies paint; otherwise the current item and colour
      // are kept.
      PaintBucketInteractive worldInteractiveObject = this._lineOfSightWorldInteractiveObject as PaintBucketInteractive;
      if ((Object) worldInteractiveObject == (Object) null)
        return;
      this._currentPaintItem = worldInteractiveObject.MainItem;
      this._currentPaintColor = worldInteractiveObject.MainItem.SurfaceProperties.Color;
    }

    private void UpdateLineOfSightGameObject()
    {
      RaycastHit hitInfo;
      if (PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(out hitInfo, 5f, -5) && (Object) hitInfo.collider != (Object) null)
      {
        // Looking at the same object keeps the current target and its progress.
        if ((Object) hitInfo.collider.gameObject == (Object) this._lineOfSightGameObject)
          return;
        // The seen object is stored before any checks, so looking at a non-interactive object also
        // counts as already seen; the target of the object seen before is let go.
        this.SetInteractiveObject(hitInfo.collider.gameObject, (IBaseWorldInteractiveObject) null);
        IBaseWorldInteractiveObject component = hitInfo.collider.GetComponent<IBaseWorldInteractiveObject>();
        if (component != null)
        {
          int interactiveType = component.InteractiveType;
          if (!BitmaskHelper.IsSet(interactiveType, 1))
          {
            if (BitmaskHelper.IsSet(interactiveType, 64))
            {
              this.CanGetPaintFromBucket = false;
              // The surface component is read from the collider's GameObject, which the call above
              // stored as the seen object.
              InteractiveSurface component1 = this._lineOfSightGameObject.GetComponent<InteractiveSurface>();
              string message;
              // A surface with holes can be painted only once CheckHolesIsPuttied passes; a
              // surface in any other state goes on directly.
              if (component1.CurrentSurfaceState == SurfaceState.WithHoles && component1.CheckHolesIsPuttied() || component1.CurrentSurfaceState != SurfaceState.WithHoles)
              {
                component1.CurrentInteractionType = interactiveType;
                // Checks run in order: the roller must hold paint. A surface with puttied holes is
                // then paintable outright. Otherwise, the paint's BuildingParts must include the
                // surface's part, and the paint's first name must differ from the applied item's.
                // For example, reapplying the same paint yields ui-hint_already_painted.
                if (this._retriesLeft > 0)
                {
                  if (component1.CurrentSurfaceState == SurfaceState.WithHoles)
                  {
                    this.CanInteract = true;
                    this.SetInteractiveObject(this._lineOfSightGameObject, component, 64, this._currentPaintItem);
                    message = this._lineOfSightWorldInteractiveObject.GetHint(64);
                  }
                  else if (this._currentPaintItem.SurfaceProperties.BuildingParts.Contains(component1.BuildingPart))
                  {
                    if (this._currentPaintItem.Names[0] != component1.AppliedItem.Names[0])
                    {
                      this.CanInteract = true;
                      this.SetInteractiveObject(this._lineOfSightGameObject, component, 64, this._currentPaintItem);
                      message = this._lineOfSightWorldInteractiveObject.GetHint(64);
                    }
                    else
                    {
                      this.CanInteract = false;
                      // SetInteractState(false) turns interaction off, drops the target and the
                      // seen GameObject, and zeroes the timer, so the object is evaluated again on
                      // the next update.
                      this.SetInteractState(false);
                      message = "ui-hint_already_painted";
                    }
                  }
                  else
                  {
                    this.CanInteract = false;
                    this.SetInteractState(false);
                    message = "ui-hint_cant_apply_here";
                  }
                }
                else
                {
                  this.CanInteract = false;
                  this.SetInteractState(false);
                  message = "ui-hint_need_get_paint_from_bucket";
                }
              }
              else
              {
                this.CanInteract = false;
                this.SetInteractState(false);
                message = "ui-hint_need_plow_holes";
              }
              // message holds either the target's own hint or one of the fixed hint keys.
              this.ShowHint(true, message);
              return;
            }
            if (BitmaskHelper.IsSet(interactiveType, 128))
            {
              PaintBucketInteractive component2 = this._lineOfSightGameObject.GetComponent<PaintBucketInteractive>();
              // A bucket is usable when its colour differs from the roller's. For the same colour,
              // it is usable when the roller is not full. Both cases need CurrentRetries above 0.
              if ((Color) this._currentPaintColor != component2.Color)
              {
                this.CanGetPaintFromBucket = true;
                string message;
                if (component2.CurrentRetries > 0)
                {
                  this.CanInteract = true;
                  // StartInteract is called here whatever the interact state, and
                  // SetInteractiveObject calls it again if interact state is on.
                  component.StartInteract(this.SelectedItem.HandyToolsProperties.InteractionCoefficient, 128);
                  this.SetInteractiveObject(this._lineOfSightGameObject, component, 128);
                  message = component.GetHint(128);
                }
                else
                {
                  this.CanInteract = false;
                  message = "ui-hint_paint_is_over";
                }
                this.ShowHint(true, message);
                return;
              }
              // With the same colour, a top-up is offered only when some retries are spent, for
              // example 1 of 3 left.
              if (this._retriesLeft != this._maxRetries)
              {
                this.CanGetPaintFromBucket = true;
                string message;
                if (component2.CurrentRetries > 0)
                {
                  this.CanInteract = true;
                  component.StartInteract(this.SelectedItem.HandyToolsProperties.InteractionCoefficient, 128);
                  this.SetInteractiveObject(this._lineOfSightGameObject, component, 128);
                  message = component.GetHint(128);
                }
                else
                {
                  this.CanInteract = false;
                  message = "ui-hint_paint_is_over";
                }
                this.ShowHint(true, message);
                return;
              }
              this.CanInteract = false;
              this.ShowHint(true, "ui-hint_paint_roller_is_full");
              return;
            }
            this.CanInteract = false;
            // Types that are neither surface nor bucket leave no target and show a type-specific
            // hint.
            this._lineOfSightWorldInteractiveObject = (IBaseWorldInteractiveObject) null;
            this.ShowHint(true, this.GetHintMessageWhenCantInteract(interactiveType));
            return;
          }
          // Bit 1 overrides any other bits, and the object is treated as having nothing to use.
          this._lineOfSightWorldInteractiveObject = (IBaseWorldInteractiveObject) null;
          this.CanInteract = false;
        }
        else
        {
          this._lineOfSightWorldInteractiveObject = (IBaseWorldInteractiveObject) null;
          this.CanInteract = false;
        }
      }
      // Every no-target outcome ends here. The hint is hidden, and SetInteractiveObject clears
      // both the target and the seen GameObject, so a later hit on the same object is evaluated
      // again.
      this.ShowHint(false);
      this._objectInteractiveType = 1;
      this.SetInteractiveObject((GameObject) null, (IBaseWorldInteractiveObject) null);
    }

    private void SetInteractiveObject(
      GameObject go,
      IBaseWorldInteractiveObject interactiveObject,
      int toolInteractType = -1,
      GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ItemBase item = null)
    {
      // The previous target is cancelled before the fields are replaced, even when the same object
      // is passed in again.
      if (this._lineOfSightWorldInteractiveObject != null)
        this._lineOfSightWorldInteractiveObject.CancelInteract();
      // toolInteractType defaults to -1, which matches neither 64 nor 128, so no progress branch
      // runs for it.
      this._objectInteractiveType = toolInteractType;
      this._lineOfSightGameObject = go;
      this._lineOfSightWorldInteractiveObject = interactiveObject;
      // A null target leaves CanInteract unchanged, and callers set it themselves.
      if (this._lineOfSightWorldInteractiveObject == null)
        return;
      this.CanInteract = true;
      if (!this._isInteractState)
        return;
      // The paint item is passed only from the surface branch; bucket targets receive null.
      this._lineOfSightWorldInteractiveObject.StartInteract(this.SelectedItem.HandyToolsProperties.InteractionCoefficient, this._objectInteractiveType, item);
    }

    public void RecalcPaintRollerTargetScaleAndColor()
    {
      // t = 1 - (retriesLeft - 1) / maxRetries. With a maximum of 3: 3 left gives t = 1/3, 2 left
      // gives 2/3, and 1 left gives 1, which is white at scale one. 0 left gives t = 0, which is
      // full paint colour at _maxScale.
      float t = 0.0f;
      if (this._retriesLeft > 0)
        t = (float) (1.0 - (double) (this._retriesLeft - 1) / (double) this._maxRetries);
      // The current colour and scale become the start of the blend, so it continues from wherever
      // the roller is now.
      this._colorBeforeRetry = (Color) this._rollerMaterial.color;
      this._scaleBeforeRetry = ((Component) this.RollerMeshRenderer).transform.localScale;
      this._targetColorAfterRetry = Color.Lerp(this._currentPaintColor, Color.white, t);
      this._targetScaleAfterRetry = Vector3.Lerp(this._maxScale, Vector3.one, t);
    }
  }
}
