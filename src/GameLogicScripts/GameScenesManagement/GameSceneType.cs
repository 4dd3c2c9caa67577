/*
 * Kinds of scene: core, game level and global world. Core is the default value.
 */
namespace GameLogicScripts.GameScenesManagement
{
    public enum GameSceneType
    {
        Core,      
        GameLevel,
        GlobalWorld
    }
}
