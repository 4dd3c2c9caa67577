/*
 * Holds untyped public fields, each explicitly initialized to null, naming pieces of player save
 * data such as timestamps, position, stats, inventory and scene data. Because they are typed as
 * object, each can hold a value of any type.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.DataSerializationManagement
{
    public class PlayerSaveItemModelDummy
    {
        public object LogoutTs = null;
        
        public object CurrentCycleTime = null;

        public object TotalSecondsPlayed = null;

        public object LastAirDropDay = null;

        public object SaveVersion = null;

        public object OnBed = null;

        public object CurrentScene = null;

        public object Position = null;

        public object Rotation = null;

        public object Stats = null;

        public object UpgradableStats = null;

        public object RatingsValues = null;

        public object SavedCraft = null;

        public object PlayerInventory = null;

        public object LearnedRecipes = null;

        public object Conditions = null;

        public object ScenesData = null;
    }
}
