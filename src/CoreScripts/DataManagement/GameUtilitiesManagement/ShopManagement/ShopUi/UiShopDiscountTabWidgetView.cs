/*
 * Shows a bonus percent label rounded to a step of five, or disables the tab when there is no
 * bonus.
 */
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using UnityEngine;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement.ShopUi
{
    public class UiShopDiscountTabWidgetView : UiBaseWidgetView
    {
        [SerializeField] private UILabel _plusPercentLabel;

        public void SetDiscountPercent(float percentsAmount)
        {
            if (percentsAmount > 0f)
            {
                // Moves to the next multiple of 5 above the value: 12 gives 12 - 2 + 5 = 15, and
                // an exact 15 gives 20.
                float rounded = percentsAmount - (percentsAmount % 5) + 5;
                _plusPercentLabel.text = "+" + rounded + "%";
            }
            else
            {
                // A zero or negative percent hides the tab.
                Disable(false);
            }
        }
    }
}
