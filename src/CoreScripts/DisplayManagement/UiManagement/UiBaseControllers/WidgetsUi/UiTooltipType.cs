/*
 * Tooltip kinds. ItemHolderTooltip is the only member, so it is also the default value.
 */
namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi
{
    public enum UiTooltipType
    {
        ItemHolderTooltip
    }
}
