/*
 * Camera roles. None is 0, so an unset value means no camera.
 */
namespace GameLogicScripts.GameVisualManagement.GameCameras 
{
    public enum GameCameraType
    {
        None,
        UI,
        PlayerHands,
        PlayerMain
    }
}
