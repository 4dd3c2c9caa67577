namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement
{
    /// <summary>
    /// The bits of an interactive object's InteractiveType mask and of the interaction a tool
    /// starts. Several names stand for one bit, as the callers name them (the placed items name
    /// this set Interactive, the vacuum and wallpaper tools InteractiveType, the wall furniture
    /// InteractionType).
    /// </summary>
    public static class InteractionTypes
    {
        /// <summary>No tool accepts it.</summary>
        public const int NoInteractionAvailable = 0;

        /// <summary>Not interactive for the tools; a moving placed item can only be cancelled.</summary>
        public const int Yellow = 1;
        public const int Tool = Yellow;
        public const int CANCELABLE = Yellow;
        public const int None = Yellow;

        /// <summary>Empty hands: pick up or move a placed item.</summary>
        public const int DEFAULT = 2;
        public const int PickupEmpty = DEFAULT;

        /// <summary>Mop and vacuum cleaner on dirt.</summary>
        public const int Mouth = 16;
        public const int Dirty = Mouth;
        public const int BasicStageCleaningInteraction = Mouth;

        public const int Paint = 64;

        /// <summary>Take putty or paint out of a bucket.</summary>
        public const int GET_AWAY = 128;
        public const int PuttyBucket = GET_AWAY;

        public const int PuttyHole = 512;
        public const int PuttyInteraction = PuttyHole;

        public const int Wallpapers = 2048;
        public const int ApplyWidth = Wallpapers;

        public const int Tile = 4096;
    }
}
