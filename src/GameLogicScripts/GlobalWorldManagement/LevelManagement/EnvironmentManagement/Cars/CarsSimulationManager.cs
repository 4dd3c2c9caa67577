/*
 * Runs at most one car at a time on a random CarPath found in the scene. While no car is active, a
 * timer of 5 to 9 whole seconds counts down; when it runs out a car is taken from the level's
 * object pool or created, given a random path, and updated every tick until OnPathEnd puts it back
 * in the pool. A scene with no paths leaves the manager idle.
 */
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.EnvironmentManagement.Cars
{
	public class CarsSimulationManager
	{
		private System.Collections.Generic.List<CarPath> _availablePaths;
		private float _timer;
		private string _currentCarPrefabName;
		private CarController _currentCarController;
		/// <summary>
		/// False when the scene has no CarPath, which stops ManualUpdate from ever spawning.
		/// </summary>
		private bool _initialized;

		public void Initialize()
		{
			_availablePaths = new System.Collections.Generic.List<CarPath>(Object.FindObjectsOfType<CarPath>());
			// The int overload excludes the upper bound, giving 5 to 9 seconds.
			_timer = UnityEngine.Random.Range(5, 10);
			_initialized = _availablePaths.Count > 0;
		}

		public void ManualUpdate(float deltaTime)
		{
			if (!_initialized)
			{
				return;
			}
			if (_currentCarController != null)
			{
				// The timer is paused while a car drives, so the next wait starts only after the
				// car is back in the pool.
				_currentCarController.ManualUpdate(deltaTime);
			}
			else
			{
				_timer -= deltaTime;
				if (_timer <= 0)
				{
					_timer = UnityEngine.Random.Range(5, 10);
					RollSpawnCarEvent();
				}
			}
		}

		public void ManualDestroy()
		{
			_currentCarController = null;
			_availablePaths = null;
		}

		public void OnPathEnd(CarController carController)
		{
			// The active car is pushed under the prefab name it was taken by; only one car exists
			// at a time, so that name still matches.
			PushModelToPull(_currentCarController);
			_currentCarController = null;
		}

		private void RollSpawnCarEvent()
		{
			_currentCarController = GetCarController();
			CarPath path = _availablePaths[UnityEngine.Random.Range(0, _availablePaths.Count)];
			_currentCarController.SetPath(path);
		}

		private CarController GetCarController()
		{
			// Hack
			_currentCarPrefabName = UnityEngine.Random.value > 0.5f ? "CarPrefab" : "PangPowerPrefab";
			CarController result = LevelManager.Instance.ObjectPoolController.Pop(_currentCarPrefabName) as CarController;
			if (result == null)
			{
				GameObject newCarObject = AssetResourcesManager.InstantiateFromReferenceScaleSaving(_currentCarPrefabName);
				result = newCarObject.GetComponent<CarController>();
				// A newly created car is linked to this manager and given a colour here.
				result.Initialize(this);
				result.OnObjectGetFromPull();
			}
			return result;
		}

		private void PushModelToPull(GameLogicScripts.GlobalWorldManagement.LevelManagement.ObjectPooling.IPoolObject carController)
		{
			LevelManager.Instance.ObjectPoolController.Push(_currentCarPrefabName, carController);
		}
	}
}
