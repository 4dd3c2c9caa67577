using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

namespace GameLogicScripts.GameDataManagement.TemplateSystem
{
    /// <summary>
    /// The finish one surface of a room starts with.
    /// </summary>
    public class HouseSurfaceTemplate
    {
        public readonly ItemBase SurfaceItem;

        public HouseSurfaceTemplate(ItemBase surfaceItem)
        {
            SurfaceItem = surfaceItem;
        }
    }
}
