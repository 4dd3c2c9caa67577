/*
 * Identifiers for the known scenes, given as enum members rather than strings.
 */
namespace GameLogicScripts.GameScenesManagement
{
    public enum SceneNames
    {
        CORE_SCENE_NAME,
        MAIN_LOCATION_SCENE_NAME,
        HOUSE_2_LOCATION_SCENE_NAME
    }
}
