/*
 * Receives vehicle control input as a single Vector2, plus a request to exit the vehicle.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls
{
    public interface IVehicleKeyboardControlsAdapter
    {
        void ControlsDataUpdate(Vector2 controlsData);
        void ExitVehicle();
    }
}
