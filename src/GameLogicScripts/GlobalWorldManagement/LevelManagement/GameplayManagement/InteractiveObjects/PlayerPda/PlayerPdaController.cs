/*
 * Tool controller for the PDA. The first ActivateUi creates "PlayerPdaPanel" through the display
 * manager and keeps the view. Later calls show or hide that same view until DestroyUi releases it.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DisplayManagement;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement
    .GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.PlayerPda
{
	public class PlayerPdaController : ToolBaseController
	{
		private UiBasePanelView _pdaUi;

		#region Item (EntityPc) methods

		public void ActivateUi()
		{
			if (_pdaUi == null)
			{
				// The first activation creates the panel; later ones only show the cached view.
				_pdaUi = DisplayManager.Instance.ShowPanelView("PlayerPdaPanel");
			}
			else
			{
				_pdaUi.Show();
			}
		}

		public void SwitchToSettingsTab()
		{
			// Does nothing until ActivateUi has created the view.
			if (_pdaUi != null)
			{
				UiPlayerPdaPanel pda = _pdaUi as UiPlayerPdaPanel;
				pda.SwitchTab("settings");
			}
		}

		public void DeactivateUi()
		{
			// Requires ActivateUi to have run, because _pdaUi is only assigned there.
			_pdaUi.Hide();
		}
		
		public void DestroyUi()
        {
			if (_pdaUi != null)
            {
				_pdaUi.ManualDestroy();
				// Cleared so the next ActivateUi creates a new panel.
				_pdaUi = null;
            }
		}

		#endregion
		
	}
}
