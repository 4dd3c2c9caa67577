/*
 * Sets up the player's cameras when the player view is created. It finds the main and hands
 * cameras among the player's children, builds the normal mode for the main camera and hooks camera
 * shaking to the player's movement. Afterwards it can switch both cameras between deferred and
 * forward rendering, toggling post-processing on the main camera along with them. It can also
 * reset the main camera's local rotation.
 */
using GameLogicScripts.GameVisualManagement.Effects;
using GameLogicScripts.GameVisualManagement.GameCameras;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents
{
    public class PlayerCameraFxController
    {
        #region Public Fields
        public GameCameraController PlayerCamera;
        public GameCameraController PlayerHandsCamera;

        public CameraShaking CameraShaking;
        #endregion Public Fields

        private PlayerViewController _player;

        private PlayerCameraModeBase _mainCameraNormalMode;

        public PlayerCameraFxController(PlayerViewController playerViewController)
        {
            _player = playerViewController;

            // Order matters: InitCameras assigns PlayerCamera and InitCameraModes builds the mode,
            // and SetMode below needs both.
            InitCameras();
            InitCameraModes();

            PlayerCamera.SetMode(_mainCameraNormalMode);

            // The player's own object must carry a CameraShaking component, since the result is
            // used directly.
            CameraShaking = _player.GetComponent<CameraShaking>();
            CameraShaking.Initialize(_player.PlayerMovementController);
        }

        public void SetRenderingMode(bool useDeferredRendering)
        {
            if(useDeferredRendering)
            {
                PlayerCamera.GetCamera().renderingPath = RenderingPath.DeferredShading;
                PlayerHandsCamera.GetCamera().renderingPath = RenderingPath.DeferredShading;

                // Post-processing is looked up only on the main camera; the hands camera changes
                // rendering path but keeps its post-processing state. Post-processing is enabled
                // with deferred shading and disabled with forward rendering.
                UnityEngine.PostProcessing.PostProcessingBehaviour postProcessingBehaviour = PlayerCamera.GetCamera().GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();

                if (postProcessingBehaviour != null)
                {
                    postProcessingBehaviour.enabled = true;
                }
            }
            else
            {
                PlayerCamera.GetCamera().renderingPath = RenderingPath.Forward;
                PlayerHandsCamera.GetCamera().renderingPath = RenderingPath.Forward;

                UnityEngine.PostProcessing.PostProcessingBehaviour postProcessingBehaviour = PlayerCamera.GetCamera().GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();

                if (postProcessingBehaviour != null)
                {
                    postProcessingBehaviour.enabled = false;
                }
            }
        }

        private void InitCameraModes()
        {
            // Normal main-camera mode: draw range 0.1 to 200, skybox clear with a black
            // background, and grey fog controlled by the mode.
            // EndDrawDistanceControllerFromSettings is left at its default of false.
            _mainCameraNormalMode = new PlayerCameraModeBase();
            _mainCameraNormalMode.CameraType = GameCameraType.PlayerMain;
            _mainCameraNormalMode.StartDrawDistance = 0.1f;
            _mainCameraNormalMode.EndDrawDistance = 200f;
            _mainCameraNormalMode.CamClearFlags = CameraClearFlags.Skybox;
            _mainCameraNormalMode.BackgroundColor = Color.black;
            _mainCameraNormalMode.FogControlFromCameraMode = true;
            _mainCameraNormalMode.FogColor = Color.grey;
            _mainCameraNormalMode.DistPercentWhenStartFog = 0.3f;
        }

        private void InitCameras()
        {
            // By default GetComponentsInChildren skips inactive objects. Every camera found is
            // initialized whatever its type. If two cameras share a type the later one wins, and a
            // type with no camera leaves its field null.
            GameCameraController[] cameras = _player.GetComponentsInChildren<GameCameraController>();

            foreach(GameCameraController cameraController in cameras)
            {
                cameraController.Initialize();

                if (cameraController.CameraType == GameCameraType.PlayerMain)
                {
                    PlayerCamera = cameraController;
                }
                else if (cameraController.CameraType == GameCameraType.PlayerHands)
                {
                    PlayerHandsCamera = cameraController;
                }
            }
        }

        public void ResetCameraRotation()
        {
            Transform cameraTransform = PlayerCamera.transform;
            // Resets only the local rotation, so the camera lines up with its parent's facing and
            // the parent's own rotation is untouched.
            cameraTransform.localRotation = Quaternion.identity;
        }

        public void ManualDestroy()
        {
        }
    }

    /// <summary>
    /// Plain data describing one camera setup, with no behaviour of its own. An instance is passed
    /// to GameCameraController.SetMode to apply it.
    /// </summary>
    public class PlayerCameraModeBase
    {
        #region Public Fields
        public GameCameraType CameraType;
        public float StartDrawDistance;
        public float EndDrawDistance;
        public bool EndDrawDistanceControllerFromSettings;
        public bool FogControlFromCameraMode;
        public float DistPercentWhenStartFog;
        public Color FogColor;
        public Color BackgroundColor;
        public CameraClearFlags CamClearFlags;
        #endregion Public Fields
    }
}
