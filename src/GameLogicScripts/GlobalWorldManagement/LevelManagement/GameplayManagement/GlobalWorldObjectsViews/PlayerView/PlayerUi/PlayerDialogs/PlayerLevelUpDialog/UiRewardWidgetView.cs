/*
 * Level-up reward entry that shows a reward's count as text and sets its icon sprite by name
 * through GameHelper.
 */
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerDialogs.PlayerLevelUpDialog
{
    public class UiRewardWidgetView : UiBaseWidgetView
    {
        [SerializeField]
        private UILabel _countLabel;

        [SerializeField]
        private UISprite _icon;

        public void ShowItem(string itemIcon, int count)
        {
            // The count is shown as a plain integer, so 3 reads "3".
            _countLabel.text = count.ToString();
            GameHelper.SetSprite(_icon, itemIcon);
        }
    }
}
