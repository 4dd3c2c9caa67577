/*
 * Contract for something that can be sold: it exposes an int Price and a Sell call that returns a
 * bool.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects
{
    public interface ISaleObject
    {
        int Price { get; }
        bool Sell();
    }
}
