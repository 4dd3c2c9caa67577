using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents;
using UnityEngine;

namespace GameLogicScripts.GameVisualManagement.GameCameras
{
    /// <summary>
    /// Sits on the object of the Camera it drives and tells by CameraType which camera it is.
    /// </summary>
    public class GameCameraController : MonoBehaviour
    {
        public GameCameraType CameraType;

        private Camera _camera;

        public void Initialize()
        {
            _camera = GetComponent<Camera>();
        }

        public Camera GetCamera()
        {
            return _camera;
        }

        /// <summary>
        /// Applies the draw distances, clear flags and background; when the mode controls the fog,
        /// a linear fog in the mode's colour from DistPercentWhenStartFog of the draw distance to
        /// its end.
        /// </summary>
        public void SetMode(PlayerCameraModeBase cameraMode)
        {
            _camera.nearClipPlane = cameraMode.StartDrawDistance;
            _camera.farClipPlane = cameraMode.EndDrawDistance;
            _camera.clearFlags = cameraMode.CamClearFlags;
            _camera.backgroundColor = cameraMode.BackgroundColor;

            if (cameraMode.FogControlFromCameraMode)
            {
                RenderSettings.fog = true;
                RenderSettings.fogMode = FogMode.Linear;
                RenderSettings.fogColor = cameraMode.FogColor;
                RenderSettings.fogStartDistance = cameraMode.EndDrawDistance * cameraMode.DistPercentWhenStartFog;
                RenderSettings.fogEndDistance = cameraMode.EndDrawDistance;
            }
        }
    }
}
