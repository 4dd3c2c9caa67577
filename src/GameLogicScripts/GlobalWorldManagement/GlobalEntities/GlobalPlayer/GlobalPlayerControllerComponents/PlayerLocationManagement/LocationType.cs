/*
 * Two kinds of player location: a realty house or work.
 */
namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement
{
    public enum LocationType
    {
        RealtyHouse,
        Work
    }
}
