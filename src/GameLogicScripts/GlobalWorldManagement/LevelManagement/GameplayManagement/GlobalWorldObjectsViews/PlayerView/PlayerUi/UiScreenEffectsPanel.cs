/*
 * Panel view whose only addition is a public reference to a UiScreenEffectsController, through
 * which callers reach the damage flash.
 */
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi
{
    public class UiScreenEffectsPanel : UiBasePanelView
    {
        #region Public Fields
        public UiScreenEffectsController UiScreenEffects;
        #endregion Public Fields
    }
}
