/*
 * Shows one work location as a row of the work list and opens the work interaction dialog when the
 * row is clicked. SetLocationModel fills in the owner, the localized name and description, and the
 * full reward of the location's work quest. The clicked location is handed to the dialog, and the
 * dialog's close result decides whether the player is sent there.
 */
using System.Collections.Generic;
using CoreScripts.DisplayManagement;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi.WorkUi
{
    public class UiWorkLocationItemView : UiBaseWidgetView
    {
        [SerializeField]
        private UILabel _ownerNameLabel;
        [SerializeField]
        private UILabel _locationNameLabel;
        [SerializeField]
        private UILabel _workDescriptionLabel;
        [SerializeField]
        private UILabel _maxRewardLabel;

        /// <summary>
        /// Set by SetLocationModel and read again on click and on dialog close, so a row acts on
        /// the location it last displayed.
        /// </summary>
        public WorkLocationController WorkLocationController;
        private UiWorkInteractionDialogView _houseInteractionDialog;

        protected override void OnInitialize()
        {
            // Each call adds one more click handler. The list adapter calls Initialize once, when
            // it creates the row.
            UIEventListener.Get(gameObject).onClick += OnItemClicked;
        }

        public void SetLocationModel(WorkLocationController workLocationController)
        {
            WorkLocationController = workLocationController;
            _ownerNameLabel.text = WorkLocationController.GetOwnerLocalizedName();
            _locationNameLabel.text = Localization.Get(WorkLocationController.GetTemplate().LocalizedName);
            _workDescriptionLabel.text = Localization.Get(WorkLocationController.GetTemplate().LocalizedDescription);
            // The reward comes from the quest template named by the location template's WorkQuest
            // key.
            var workQuestTemplate = ModelsData.QuestTemplates[workLocationController.GetTemplate().WorkQuest];
            // For a FullRewardPrice of 150, the label reads "+150$".
            _maxRewardLabel.text = string.Format("+{0}$", workQuestTemplate.FullRewardPrice);
        }

        private void OnItemClicked(GameObject go)
        {
            var dialogParams = new Dictionary<string, object>
            {
                {"text", "ui-confirm_delete_progress"},
                {"title", "ui-warning"},
                {"depth", 5002},
                {"dialog_type", WorkInteractionDialogType.Ok},
                {"house_controller", WorkLocationController}
            };

            _houseInteractionDialog = DisplayManager.Instance.ShowDialogView("WorkInteractionDialogView", dialogParams) as UiWorkInteractionDialogView;
            // The close handler is attached to the dialog just opened, so this row receives the
            // player's choice.
            _houseInteractionDialog.OnWindowClosedAction += OnWorkInteractionDialogClosed;
        }

        public void OnWorkInteractionDialogClosed(string value)
        {
            // "go_to_work" sends the player to this row's location; "close" and any other value
            // change nothing.
            if (value == "go_to_work")
            {
                WorkLocationController.GoToWorkLocation();
            }
            else if (value == "close")
            {
                //do nothing
            }
        }
    }
}
