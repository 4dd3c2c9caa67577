/*
 * Dialog with a single OK button that closes it.
 */
using System.Collections.Generic;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerDialogs
{
    public class UiAfterDeathDialog : UiBaseDialogView
    {
        public GameObject OkButton;

        protected override void OnInitialize(Dictionary<string, object> showParams)
        {
            // Assignment rather than += replaces any click handler already on the button, so
            // initializing again does not add a second close call.
            UIEventListener.Get(OkButton).onClick = OkButtonClicked;
        }

        private void OkButtonClicked(GameObject go)
        {
            Close();
        }
    }
}
