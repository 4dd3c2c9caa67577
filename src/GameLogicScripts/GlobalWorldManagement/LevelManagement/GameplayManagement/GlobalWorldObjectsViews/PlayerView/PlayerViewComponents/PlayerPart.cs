/*
 * Named parts of the player view: several cameras and the anchor points for carried and in-hand
 * items.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents
{
    public enum PlayerPart
    {
        CarryObjectPoint,
        MainPlayerCamera,
        LongDistancePlayerCamera,
        SkyBoxCamera,
        HandsCamera,
        InHandWorldItemPoint
    }
}
