/*
 * Warning dialog with an extra confirm button: clicking it starts the dialog's animated close with
 * the "confirm_button" key, while the rest of the setup comes from the base warning dialog.
 */
using System.Collections.Generic;
using CoreScripts.DisplayManagement;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi
{
    public class UiConfirmDialogView : UiWarningDialogView
    {
        public GameObject ConfirmButton;

        protected override void OnInitialize(Dictionary<string, object> showParams)
        {
            base.OnInitialize(showParams);

            // Plain assignment replaces any earlier click handler on the button rather than adding
            // another one.
            UIEventListener.Get(ConfirmButton).onClick = YesButtonClicked;
        }

        private void YesButtonClicked(GameObject go)
        {
            StartAnimatedClose("confirm_button");
        }
    }
}
