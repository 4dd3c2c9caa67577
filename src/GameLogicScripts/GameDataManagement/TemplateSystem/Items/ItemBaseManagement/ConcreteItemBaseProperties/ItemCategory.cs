/*
 * Broad item categories. None is 0, so an unset category reads as None.
 */
namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ConcreteItemBaseProperties
{
    public enum ItemCategory
    {
        None,
        Equipable,
        Usable,
        Construction,
        GroundPlaced
    }
}
