namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement
{
    /// <summary>
    /// Physics layer numbers the game sets on its objects.
    /// </summary>
    public static class Layer
    {
        public const int DEFAULT = 0;
        /// <summary>
        /// Left out of the raycasts and the placement box checks (their masks clear bit 2).
        /// </summary>
        public const int IGNORE_RAYCAST = 2;
    }
}
