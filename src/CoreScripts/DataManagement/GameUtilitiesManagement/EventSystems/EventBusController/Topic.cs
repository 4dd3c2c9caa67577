/*
 * Lists the channels the event bus is keyed by. Members take implicit values from 0 upward, so
 * inserting or reordering members changes the number each one carries.
 */
namespace CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController
{
    public enum Topic
    {
        ItemHolderSelected,
        SaveGame,
        PlayerEvents,
        InventoryEvents,
        ItemSlotSelected,
        FurnitureUpdateEvents,
        WallFurnitureUpdateEvents,
        CeilingItemUpdateEvents,
        InteriorPlacerUpdateEvents,
        SurfacePlacingUpdateEvents,
        CustomItemControllerEvents,
        HouseEvents,
        MoneyEvents,
        LevelStateEvents,
        PlayerWorkEvents
    }
}
