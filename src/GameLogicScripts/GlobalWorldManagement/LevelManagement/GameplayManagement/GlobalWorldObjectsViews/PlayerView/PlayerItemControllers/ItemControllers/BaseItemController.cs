/*
 * Base for item controllers that own a hands object, an action state machine and the selected
 * item. Initialize must run first: it binds the hands, gets the object pool and player view
 * through the level manager, and sets the selection to the null item holder. Activate stores the
 * item and shows the hands. Deactivate resets the state machine, hides the hands and clears the
 * item. Subclasses add behaviour through the On hooks.
 */
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers.ActionFSM;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.ObjectPooling;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers
{
	public class BaseItemController
	{
		/// <summary>
		/// The hand-type constants are distinct powers of two, so they can be combined as bit
		/// flags. For example, EmptyHands | FurnitureHands gives 6.
		/// </summary>
		public const int NotInteractive = 1;
		public const int EmptyHands = 2;
		public const int FurnitureHands = 4;
		public const int InteriorHands = 8;
		public const int MopHands = 16;
		public const int MoveFurnitureHands = 32;
		public const int PaintRollerSurfaceHands = 64;
		public const int PaintRollerBucketHands = 128;
		public const int PdaHands = 256;
		public const int PuttyKnifeSurfaceHands = 512;
		public const int PuttyKnifeBucketHands = 1024;
		public const int WallpapersHands = 2048;
		public const int TileHands = 4096;
		public const int VacuumCleanerHands = 8192;

		protected HandsController HandsController;
		protected ObjectPoolController PoolController;
		protected PlayerView.PlayerViewController PlayerView;
		protected ItemControllerFsm ActionFsm;
		protected ItemHolder SelectedItem;

		public void Initialize(HandsController handsController)
		{
			HandsController = handsController;
			PoolController = LevelManager.Instance.ObjectPoolController;
			// Reads the player view from the gameplay manager, so this must run after that manager
			// has set Player. If it runs earlier, it stores null.
			PlayerView = LevelManager.Instance.GameplayManager.Player;
			ActionFsm = new ItemControllerFsm();
			SelectedItem = ItemHolder.ItemHolderNull;
			OnInitialize();
		}

		public void Activate(ItemHolder itemHolder)
		{
			SelectedItem = itemHolder;
			HandsController.gameObject.SetActive(true);
			OnActivate();
		}

		public void Deactivate()
		{
			// The state machine returns to its zero state before OnDeactivate runs and before the
			// selection is cleared. The active state's Exit therefore still sees the selected
			// item.
			ActionFsm.GoToZeroState();
			OnDeactivate();
			HandsController.gameObject.SetActive(false);
			SelectedItem = ItemHolder.ItemHolderNull;
		}

		public void ManualUpdate(float deltaTime)
		{
			// Each frame the state machine is ticked before the subclass hook runs.
			ActionFsm.ManualUpdate(deltaTime);
			OnManualUpdate(deltaTime);
		}

		public bool IsSameItem(ItemHolder itemHolder)
		{
			return SelectedItem == itemHolder;
		}

		public void ReciveAnimationEvent(string data)
		{
			OnAnimationEvent(data);
		}

		#region Методы для наследования

		protected virtual void OnInitialize()
		{
		}

		protected virtual void OnManualUpdate(float deltaTime)
		{
		}

		protected virtual void OnActivate()
		{
		}

		protected virtual void OnDeactivate()
		{
		}

		public virtual void OnAnimationEvent(string data)
		{
		}

		public virtual void ManualDestroy()
		{
		}

		#endregion
	}
}
