/*
 * Root of the global world. Initialize builds the entity manager, the locations manager and a
 * LevelManager component, then exposes itself as Instance; ManualUpdate forwards each tick to the
 * level manager and then to the entity manager. OnLocalLevelLoaded and OnLocalLevelUnload bracket
 * one level's life: loading restores work quests and gameplay from save data, then announces the
 * finished load and turns autosave on; unloading turns autosave off, runs a synchronous save and
 * only then unloads the level.
 */
using System;
using CoreScripts;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DisplayManagement.UiManagement;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalMapPlaceManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameLogicScripts.GlobalWorldManagement
{
	public class GlobalWorldController : MonoBehaviour
	{
		public LevelManager LevelManager { get; private set; }
		public GlobalEntityManager EntityManager { get; private set; }
		public GameLocationsManager GameLocationManager { get; private set; }

		/// <summary>
		/// Set only at the end of Initialize, so it stays null before that call.
		/// </summary>
		public static GlobalWorldController Instance { get; private set; }

		/// <summary>
		/// Ticks arriving before Initialize are ignored by ManualUpdate.
		/// </summary>
		private bool _initialized;

		public void Initialize()
		{
			EntityManager = new GlobalEntityManager(this);
			GameLocationManager = new GameLocationsManager();
			LevelManager = gameObject.AddComponent<LevelManager>();
			LevelManager.Initialize();
			Instance = this;
			_initialized = true;
		}

		/// <summary>
		/// Needs Initialize first, as EntityManager is created there.
		/// </summary>
		public void LoadWorldState()
		{
			EntityManager.RestoreFromSaveData();
		}

		public void ManualUpdate(float deltaTime)
		{
			if (!_initialized)
			{
				return;
			}
			LevelManager.ManualUpdate(deltaTime);
			EntityManager.ManualUpdate(deltaTime);
		}

		public void OnLocalLevelLoaded()
		{
			PlayerCurrentLocationManager currentLoc = EntityManager.PlayerController.CurrentLocationManager;

			LevelManager.OnLocationLoad();
			GameManager.Instance.DataManager.ResourcesManager.SettingsManager.ApplySettingsInGameLevel();

			currentLoc.ClearLastLocationIfNeeded();
			// Quests are rebuilt from save data only for work locations, and before gameplay
			// restore runs.
			if (currentLoc.CurrentLocationType == LocationType.Work)
			{
				currentLoc.PlayerQuestManager.CreateQuestFromSaveData();
			}
			LevelManager.GameplayManager.RestoreFromSaveData();

			// Runs after the gameplay restore so location data reflects the restored level.
			currentLoc.UpdateLocationDataAfterLevelRestore();
			// Both events come last, so autosave is turned on only after all restore steps have
			// run.
			EventBus.Instance.Publish(Topic.LevelStateEvents, new BaseEventBusMessage(Topic.LevelStateEvents, "OnLoadFinished"));
			EventBus.Instance.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "EnableAutoSave"));
		}

		public void OnLocalLevelUnload()
		{
			// Autosave is off before the forced save, and the save runs before OnLocationUnload
			// while the level still exists.
			EventBus.Instance.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "DisableAutoSave"));
			// The house being left is measured again by this save.
			EntityManager.PlayerController.CurrentLocationManager.PlayerRealtyController.SetDirty(true);
			EventBus.Instance.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "SaveGameSync"));/// It needs to be this way because if local level is unloaded and global manager tries to save something so it will be extremely hard to track what instance the operation was lead for
			LevelManager.OnLocationUnload();
		}

		public GameLocation GetCurrentPlayerLocation()
		{
			return EntityManager.PlayerController.CurrentLocation;
		}
	}
}
