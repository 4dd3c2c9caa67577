/*
 * Runs a building surface that the player finishes with tools, and tracks which finish it has.
 * InteractiveType maps the current SurfaceState to a bitmask of accepted tools, and GetHint picks
 * a hint key from that mask. An interaction runs StartInteract, then repeated Interact calls with
 * the frame time, then CancelInteract or FinishInteract; FinishInteract applies the tool item
 * through SetState. SetState is where the state, applied item, material and holes change. Awake
 * must run before Initialize or RestoreFromSaveModel, since both read the renderer's material.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects.SurfaceManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects
{
	public class InteractiveSurface : MonoBehaviour, IBaseWorldInteractiveObject
	{
		#region Interaction type values

		private const int HandInteraction = 1;
		private const int PaintRollerInteraction = 64;
		private const int PuttyInteraction = 512;
		private const int WallpaperRollInteraction = 2048;
		private const int TileBrushInteraction = 4096;

		#endregion
		
		#region Main fields
		
		public BuildingPart BuildingPart;
		public ItemBase AppliedItem = ItemBase.ItemBaseNull;
		public SurfaceState CurrentSurfaceState;
		/// <summary>
		/// Base duration in seconds before the tool coefficient; for the paint roller it is
		/// multiplied by the grid's surface area and capped by MaxInteractTime.
		/// </summary>
		public float InteractTime = 1f;
		public float MaxInteractTime = 5f;
		private float _toolCoefficient = 1f;
		/// <summary>
		/// Cyan doubles as a marker that no source color has been captured yet; CancelInteract only
		/// restores the color when it differs from cyan.
		/// </summary>
		private Color _sourceColor = Color.cyan;
		
		#endregion
		
		#region Interact fields
		
		public int CurrentInteractionType { get; set; }
		private MeshRenderer _renderer;

		private float _timer;
		private float _calculatedInteractTime;
		private Color _targetColor;
		private List<BrickHoleInteractive> _holes = new List<BrickHoleInteractive>();
		private ItemBase _toolItem;
		/// <summary>
		/// Finish that was applied before the surface entered WithHoles, kept so saving stores it
		/// instead of the holes item.
		/// </summary>
		private ItemBase _beforeWithHolesItem;
		private bool _isInteractNow;

		#endregion

		#region Dependecies and other
		
		public MeshFilter MeshFilter { get; private set; }
		public TileSurfaceBaker TileSurfaceBaker { get; private set; }
		public RoomController ParentRoom { get; private set; }
		
		#endregion
		
		#region Save fields
		
		private InteractiveSurfaceSaveModel _saveModel;
		
		#endregion

		#region IBaseWorldInteractiveObject implement

		/// <summary>
		/// Each interaction constant is a single bit, combined with | here and tested with
		/// BitmaskHelper.IsSet. A Brick surface accepts only putty, so a paint roller mask fails
		/// the check; WithHoles accepts putty plus the three finishing tools; any unlisted state
		/// falls back to hand interaction.
		/// </summary>
		public int InteractiveType 
		{
			get
			{
				switch (CurrentSurfaceState)
				{
					case SurfaceState.Brick:
						return PuttyInteraction;
					case SurfaceState.WithHoles:
						return PuttyInteraction 
						       | PaintRollerInteraction
						       | WallpaperRollInteraction
						       | TileBrushInteraction;
					case SurfaceState.Putty:
					case SurfaceState.Wallpaper:
					case SurfaceState.Paint:
					case SurfaceState.Tile:
					case SurfaceState.Laminat:
					case SurfaceState.Carpet:
						return PaintRollerInteraction 
						       | WallpaperRollInteraction 
						       | TileBrushInteraction;
					default:
						return HandInteraction;
				}
			}
		}

		#endregion

		#region Unity callbacks

		private void Awake()
		{
			_renderer = GetComponent<MeshRenderer>();
		}

		#endregion

		#region Public methods

		public void Initialize()
		{
			InitializeMainData();
		}

		public string GetHint(int interactionType)
		{
			switch (CurrentSurfaceState)
			{
				case SurfaceState.Brick:
					return "ui-hint_to_putty";
				// Checks run in a fixed order, so a mask carrying both the paint roller and putty
				// bits yields the paint hint.
				case SurfaceState.WithHoles:
					if (BitmaskHelper.IsSet(interactionType, PaintRollerInteraction))
					{
						return "ui-hint_to_paint";
					}
					if (BitmaskHelper.IsSet(interactionType, WallpaperRollInteraction))
					{
						return "ui-hint_to_stick_wallpaper";
					}
					if (BitmaskHelper.IsSet(interactionType, TileBrushInteraction))
					{
						return "ui-hint_put_the_tiles";
					}
					if (BitmaskHelper.IsSet(interactionType, PuttyInteraction))
					{
						return "ui-hint_to_putty";
					}
					return string.Empty;
				case SurfaceState.Putty:
				case SurfaceState.Wallpaper:
				case SurfaceState.Paint:
				case SurfaceState.Tile:
				case SurfaceState.Laminat:
				case SurfaceState.Carpet:
					if (BitmaskHelper.IsSet(interactionType, PaintRollerInteraction))
					{
						return "ui-hint_to_paint";
					}
					if (BitmaskHelper.IsSet(interactionType, WallpaperRollInteraction))
					{
						return "ui-hint_to_stick_wallpaper";
					}
					if (BitmaskHelper.IsSet(interactionType, TileBrushInteraction))
					{
						return "ui-hint_put_the_tiles";
					}
					return string.Empty;
				default:
					return string.Empty;
			}
		}

		public void StartInteract(float coefficient = 1, int interactionType = 0, ItemBase data = null)
		{
			_isInteractNow = true;
			// Example: InteractTime 1 and a surface area of 3 give 3 seconds; an area of 8 gives
			// 8, clamped to MaxInteractTime 5. The tile brush always takes 3.5 seconds.
			if (BitmaskHelper.IsSet(interactionType, PaintRollerInteraction))
			{
				_calculatedInteractTime = Mathf.Clamp(InteractTime * TileSurfaceBaker.GetGrid().GetSurfaceArea(), 0.1f, MaxInteractTime);
			}
			else if (BitmaskHelper.IsSet(interactionType, TileBrushInteraction))
			{
				_calculatedInteractTime = 3.5f;
			}
			else
			{
				_calculatedInteractTime = InteractTime;
			}
			_timer = _calculatedInteractTime;
			_toolCoefficient = coefficient;
			CurrentInteractionType = interactionType;
			// Without data, the previously stored tool item stays in place. With a paint roller,
			// the current material color becomes the start of the preview fade and the item's
			// color its end.
			if (data != null)
			{
				_toolItem = data;
				if (BitmaskHelper.IsSet(CurrentInteractionType, PaintRollerInteraction))
				{
					_sourceColor = _renderer.material.color;
					if (_toolItem.SurfaceProperties.Initialized)
					{
						_targetColor = _toolItem.SurfaceProperties.Color;
					}
					else
					{
						Debug.LogError("You try apply item without surface proterties with name: " + _toolItem.Names[0]);
					}
				}
			}
		}

		/// <summary>
		/// The color is restored only while an interaction is running, undoing the preview tint
		/// that DoStaffWithTime applied.
		/// </summary>
		public void CancelInteract()
		{
			if (_isInteractNow)
			{
				_isInteractNow = false;
				
				if (_sourceColor != Color.cyan)
				{
					_renderer.material.color = _sourceColor;
				}
			}
		}

		public float Interact(float deltaTime)
		{
			// Example: calculated time 3, coefficient 2 and deltaTime 0.5 leave the timer at 2 and
			// return progress 1/3. Progress is computed before the timer is clamped to zero, so
			// the final call can return a value above 1, and no preview step runs on that call.
			_timer -= deltaTime * _toolCoefficient;

			var progressValue = 1f - _timer / _calculatedInteractTime;
			
			if (_timer <= 0)
			{
				_timer = 0;
			}
			else
			{
				DoStaffWithTime(progressValue);
			}
			return progressValue;
		}

		public void FinishInteract()
		{
			_isInteractNow = false;
			
			// Applies the tool item and publishes SurfaceChanged, then clears the stored tool.
			SetState(_toolItem, true);
			_toolItem = null;
		}

		public void RestoreFromSaveModel(InteractiveSurfaceSaveModel saveModel)
		{
			// Resets AppliedItem first, so the state is rebuilt only from the saved item, and no
			// event is published.
			InitializeMainData();
			_saveModel = saveModel;
			SetState(saveModel.AppliedItem, false);
		}

		public InteractiveSurfaceSaveModel GetSaveModel()
		{
			if (_saveModel == null)
			{
				_saveModel = new InteractiveSurfaceSaveModel();
			}

			// Holes are saved by the room; a surface that holds them reloads with its pre-hole
			// finish.
			if (CurrentSurfaceState == SurfaceState.WithHoles && _holes.Count > 0)
			{
				_saveModel.AppliedItem = _beforeWithHolesItem;
			}
			else
			{
				_saveModel.AppliedItem = AppliedItem;
			}
			
			return _saveModel;
		}

		public void ManualDestroy()
		{
		
		}

		#endregion

		#region Public API

		private void InitializeMainData()
		{
			AppliedItem = ItemBase.ItemBaseNull;
			MeshFilter = GetComponent<MeshFilter>();
			TileSurfaceBaker = GetComponent<TileSurfaceBaker>();
			_sourceColor = _renderer.material.color;
		}

		public void SetWallHoles(List<BrickHoleInteractive> newHoles)
		{
			if (newHoles.Count > 0)
			{
				// A non-empty hole list switches the surface to the holed state, clearing the old
				// holes before the new ones are kept; an empty list leaves the state unchanged.
				SetState(ItemBasePool.Instance.GetItem("with_holes_wall"), false);
			}
			_holes = newHoles;
		}

		public void SetState(ItemBase item, bool notifyOnChanged = false)
		{
			// An empty item stands for bare brick, so the brick_wall item is loaded instead.
			if (item == ItemBase.ItemBaseNull)
			{
				item = ItemBasePool.Instance.GetItem("brick_wall");
			}
			var type = item.SurfaceProperties.SurfaceType;
			if (type == SurfaceState.WithHoles && CurrentSurfaceState != SurfaceState.WithHoles)
			{
				// Remember the current finish on entering the holed state so it can be saved
				// instead of the holes item.
				_beforeWithHolesItem = AppliedItem;
			}
			
			// Holes are removed whenever the old state is WithHoles, even when the new state is
			// WithHoles too; SetWallHoles relies on this to replace the previous holes.
			if (CurrentSurfaceState == SurfaceState.WithHoles)
			{
				ClearHoles();
			}
			CurrentSurfaceState = type;
			
			AppliedItem = item;
			// Material and color change only when the item names a material; otherwise the
			// renderer keeps its previous look.
			if (!string.IsNullOrEmpty(AppliedItem.SurfaceProperties.Material))
			{
				_renderer.material = AssetResourcesManager.LoadMaterialFromReference(AppliedItem.SurfaceProperties.Material);
				_renderer.material.color = item.SurfaceProperties.Color;
				_sourceColor = item.SurfaceProperties.Color;
			}
			
			if (notifyOnChanged)
			{
				EventBus.Instance.Publish(Topic.HouseEvents,
					new BaseEventBusMessage(Topic.HouseEvents, "SurfaceChanged", this));
			}
		}

		public void SetParentRoom(RoomController parent)
		{
			ParentRoom = parent;
		}

		public bool CheckHolesIsPuttied()
		{
			foreach (var hole in _holes)
			{
				if (!hole.InPuttyState)
				{
					return false;
				}
			}
			return true;
		}

		#endregion
		
		#region Private API

		private void DoStaffWithTime(float percent)
		{
			// The preview tint runs only for a paint item on a surface already in the Paint state;
			// other finishes show no change until FinishInteract.
			if(BitmaskHelper.IsSet(CurrentInteractionType, PaintRollerInteraction)){
				if (_toolItem.SurfaceProperties.SurfaceType == SurfaceState.Paint)
				{
					if (CurrentSurfaceState == SurfaceState.Paint)
					{
						_renderer.material.color = Color.Lerp(_sourceColor, _targetColor, percent);
					}
				}
			}
		}

		private void ClearHoles()
		{
			foreach (var hole in _holes)
			{
				hole.RemoveFromWall();
			}
			_holes.Clear();
		}

		#endregion
	}
	
	public class InteractiveSurfaceSaveModel
	{
		public ItemBase AppliedItem;

		/// <summary>
		/// Null data gives an empty model; otherwise the item is looked up by the name stored under
		/// current_item, which GetSerializedJson writes from the first entry of Names.
		/// </summary>
		public InteractiveSurfaceSaveModel(JSONObject data = null)
		{
			AppliedItem = data == null ? ItemBase.ItemBaseNull : ItemBasePool.Instance.GetItem(MyJsonHelper.GetStringField(data, "current_item", string.Empty));
		}

		public JSONObject GetSerializedJson()
		{
			var json = new JSONObject();
			json.AddField("current_item", AppliedItem.Names[0]);
			return json;
		}
	}
}
