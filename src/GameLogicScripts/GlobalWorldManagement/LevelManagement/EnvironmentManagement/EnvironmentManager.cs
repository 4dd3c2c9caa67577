/*
 * Owns the car simulation for a level: creates it, forwards ticks to it and destroys it.
 */
using GameLogicScripts.GlobalWorldManagement.LevelManagement.EnvironmentManagement.Cars;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.ObjectPooling;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.EnvironmentManagement
{
	public class EnvironmentManager : MonoBehaviour
	{
		public CarsSimulationManager CarsSimulationManager { get; private set; }

		public void Initialize()
		{
			CarsSimulationManager = new CarsSimulationManager();
			CarsSimulationManager.Initialize();
		}

		public void ManualUpdate(float deltaTime)
		{
			CarsSimulationManager.ManualUpdate(deltaTime);
		}

		public void ManualDestroy()
		{
			CarsSimulationManager.ManualDestroy();
			// The property is cleared after destroying, so ManualUpdate needs a new Initialize
			// before it can run again.
			CarsSimulationManager = null;
		}
	}
}
