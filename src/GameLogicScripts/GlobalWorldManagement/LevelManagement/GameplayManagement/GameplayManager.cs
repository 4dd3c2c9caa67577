/*
 * Builds and owns the gameplay layer of a level. Initialize first instantiates the player view
 * from the "Player" resource, then creates a separate empty game object for each item, house and
 * environment manager, attaches the manager component and initializes it. Once that has run,
 * RestoreFromSaveData loads saved state into the item and house managers, and ManualUpdate passes
 * frame time to the environment manager. ManualDestroy tears down and clears the references it
 * checks. Call Initialize before the other methods, because they use the manager properties
 * without null checks.
 */
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.EnvironmentManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CeilingItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.InteriorPlacerItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WallFurnitureItems;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement
{
	public class GameplayManager
	{
		public PlayerViewController Player { get; private set; }
		public FurnitureItemsManager FurnitureItemsManager { get; private set; }
		public WallFurnitureItemsManager WallFurnitureItemsManager { get; private set; }
		public CeilingItemsManager CeilingItemsManager { get; private set; }
		public InteriorPlacerItemsManager InteriorPlacerItemsManager { get; private set; }
		public SurfacePlacingItemsManager SurfacePlacingItemsManager { get; private set; }
		public HouseManager HouseManager { get; private set; }
		public EnvironmentManager EnvironmentManager { get; private set; }

		/// <summary>
		/// The player view is created before the managers, so Player is already set when anything
		/// reads it from this manager. BaseItemController.Initialize, for example, reads
		/// GameplayManager.Player.
		/// </summary>
		public void Initialize()
		{
			InstantiatePlayerView();
			InitializeManagers();
		}

		private void InstantiatePlayerView()
		{
			// The loaded prefab must carry a PlayerViewController. If it does not, GetComponent
			// yields null and the Initialize call below throws.
			var instantiateResource = AssetResourcesManager.InstantiateFromReference("Player");
			Player = instantiateResource.GetComponent<PlayerViewController>();
			// The view is bound to the player controller held by the global entity manager, so
			// that entity manager must exist before this runs.
			Player.Initialize(GlobalWorldController.Instance.EntityManager.PlayerController);
		}

		/// <summary>
		/// The pattern repeats for every manager: create an empty object named after the manager,
		/// add the component, then initialize it at once so its setup runs before the next manager
		/// is created.
		/// </summary>
		private void InitializeManagers()
		{
			var furnitureItemsManager = AssetResourcesManager.CreateEmptyGameObject("FurnitureItemsManager");
			FurnitureItemsManager = furnitureItemsManager.AddComponent<FurnitureItemsManager>();
			FurnitureItemsManager.Initialize();

			var wallFurnitureItemsManager = AssetResourcesManager.CreateEmptyGameObject("WallFurnitureItemsManager");
			WallFurnitureItemsManager = wallFurnitureItemsManager.AddComponent<WallFurnitureItemsManager>();
			WallFurnitureItemsManager.Initialize();

			var ceilingItemsManager = AssetResourcesManager.CreateEmptyGameObject("CeilingItemsManager");
			CeilingItemsManager = ceilingItemsManager.AddComponent<CeilingItemsManager>();
			CeilingItemsManager.Initialize();

			var interiorPlacerItemsManager = AssetResourcesManager.CreateEmptyGameObject("InteriorPlacerItemsManager");
			InteriorPlacerItemsManager = interiorPlacerItemsManager.AddComponent<InteriorPlacerItemsManager>();
			InteriorPlacerItemsManager.Initialize();

			var surfacePlacingItemsManager = AssetResourcesManager.CreateEmptyGameObject("SurfacePlacingItemsManager");
			SurfacePlacingItemsManager = surfacePlacingItemsManager.AddComponent<SurfacePlacingItemsManager>();
			SurfacePlacingItemsManager.Initialize();

			var houseManager = AssetResourcesManager.CreateEmptyGameObject("HouseManager");
			HouseManager = houseManager.AddComponent<HouseManager>();
			HouseManager.Initialize();

			var environmentManager = AssetResourcesManager.CreateEmptyGameObject("EnvironmentManager");
			EnvironmentManager = environmentManager.AddComponent<EnvironmentManager>();
			EnvironmentManager.Initialize();
		}

		/// <summary>
		/// The environment manager is not restored here. The remaining managers are restored in
		/// this fixed sequence, with interior placers first and surface-placing items last.
		/// </summary>
		public void RestoreFromSaveData()
		{
			InteriorPlacerItemsManager.RestoreFromSaveData();
			HouseManager.RestoreFromSaveData();
			CeilingItemsManager.RestoreFromSaveData();
			FurnitureItemsManager.RestoreFromSaveData();
			WallFurnitureItemsManager.RestoreFromSaveData();
			SurfacePlacingItemsManager.RestoreFromSaveData();
		}

		/// <summary>
		/// The environment manager is the only one this method ticks. The other managers get no
		/// frame time from here.
		/// </summary>
		public void ManualUpdate(float deltaTime)
		{
			EnvironmentManager.ManualUpdate(deltaTime);
		}

		/// <summary>
		/// Every reference handled here is null-checked before it is destroyed and set to null
		/// afterwards. A second call, or a call before Initialize, therefore does nothing for those
		/// references instead of throwing.
		/// </summary>
		public void ManualDestroy()
		{
			if (Player != null)
			{
				Player.ManualDestroy();
			}

			Player = null;

			if (FurnitureItemsManager != null)
			{
				FurnitureItemsManager.ManualDestroy();
			}

			FurnitureItemsManager = null;

			if (WallFurnitureItemsManager != null)
			{
				WallFurnitureItemsManager.ManualDestroy();
			}

			WallFurnitureItemsManager = null;

			if (InteriorPlacerItemsManager != null)
			{
				InteriorPlacerItemsManager.ManualDestroy();
			}

			InteriorPlacerItemsManager = null;

			if (HouseManager != null)
			{
				HouseManager.ManualDestroy();
			}

			HouseManager = null;

			if (EnvironmentManager != null)
			{
				EnvironmentManager.ManualDestroy();
			}

			EnvironmentManager = null;
		}
	}
}
