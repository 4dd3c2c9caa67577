/*
 * States of the right button block of the inventory UI, one for each panel it can show. Empty is
 * the default zero value.
 */
namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.InventoryManagement.PlayerInventoryUi
{
    public enum PlayerInventoryRightButtonBlockState
    {
        Empty,
        EquipmentPanel,
        InventoryPanel,
        InboxPanel
    }
}
