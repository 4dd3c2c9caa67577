/*
 * Loading screen panel with a progress bar and two recovery buttons. The buttons are shown only
 * when the show parameters carry a true "with_control_buttons". Each button stops loading and
 * opens a dialog. New game asks for confirmation, then either starts a new game or resumes
 * loading. Reset restores the default graphics settings, saves them, and resumes loading once its
 * warning closes. HideScreen hides the content and the bar, then destroys the panel.
 */
using System.Collections.Generic;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts;
using GameLogicScripts.GameDataManagement.CommonGameUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers
{
    public class LoaderScreen : UiBasePanelView
    {
        public GameObject ResetSettingsButton;
        public GameObject StartNewGameButton;

        public UITexture LoaderBackgroundImage;
        public GameObject LoaderContent;
        public UiProgressBarController LoadingBar;

        protected override void OnInitialize(Dictionary<string, object> showParams)
        {
            UIEventListener.Get(ResetSettingsButton).onClick += OnResetSettingsClicked;
            UIEventListener.Get(StartNewGameButton).onClick += OnStartNewGameClicked;
            LoadingBar.Initialize();
            LoadingBar.Enable();

            // The flag must be stored as a bool; null parameters or a missing key hide the
            // buttons.
            if (showParams != null && showParams.ContainsKey("with_control_buttons") &&
                (bool) showParams["with_control_buttons"])
            {
                ActivateLoadingControlButtons();
            }
            else
            {
                DeactivateLoadingControlButtons();
            }
        }

        public void SetProgressBarFillAmount(float fillAmount)
        {
            LoadingBar.SetFillAmount(fillAmount, 1f);
        }

        public void HideScreen()
        {
            LoaderContent.SetActive(false);
            LoadingBar.Disable(false);
            // Destroys this panel's game object, so the screen is gone after this call rather than
            // just hidden.
            ManualDestroy();
        }

        private void ActivateLoadingControlButtons()
        {
            ResetSettingsButton.gameObject.SetActive(true);
            StartNewGameButton.gameObject.SetActive(true);
        }

        private void DeactivateLoadingControlButtons()
        {
            ResetSettingsButton.gameObject.SetActive(false);
            StartNewGameButton.gameObject.SetActive(false);
        }

        private void OnStartNewGameClicked(GameObject go)
        {
            // Loading is paused before the dialog opens, and the dialog's close callback later
            // decides whether to restart or resume it.
            MainGameLogicManager.Instance.StopLoading();
            // The depth is applied to the dialog by UiBaseDialogView's base initialise through
            // NGUITools.AdjustDepth.
            Dictionary<string, object> showParams = new Dictionary<string, object>
            {
                {"text", "ui-confirm_delete_progress"},
                {"title", "ui-warning"},
                {"depth", 5002}
            };

            // The result is cast to UiConfirmDialogView to subscribe to its close event, so this
            // view name must create that type.
            UiBaseDialogView dialogView = DisplayManager.Instance.ShowDialogView("ConfirmDialogView", showParams);
            (dialogView as UiConfirmDialogView).OnWindowClosedAction += OnStartNewGameDialogClosed;
        }

        private void OnStartNewGameDialogClosed(string closeParam)
        {
            // Any other close parameter neither starts a new game nor resumes loading, so loading
            // stays stopped.
            if (closeParam == "confirm_button")
            {
                StartNewGame();
            }
            else if (closeParam == "cancel_button")
            {
                ContinueGameLoading();
            }
        }

        private void StartNewGame()
        {
            MainGameLogicManager.Instance.StartNewGame();
        }

        private void OnResetSettingsClicked(GameObject go)
        {
            MainGameLogicManager.Instance.StopLoading();
            // Resets only the current preset's graphics settings, then saves so the defaults are
            // kept.
            GameManager.Instance.DataManager.ResourcesManager.SettingsManager.CurrentPreset.GraphicsSettings.Reset();
            GameManager.Instance.DataManager.ResourcesManager.SettingsManager.SaveSettings();
            Dictionary<string, object> showParams = new Dictionary<string, object>
            {
                {"text", "ui-settings_were_restored_to_defaults"},
                {"title", "ui-warning"},
                {"depth", 5002}
            };
            UiBaseDialogView dialogView = DisplayManager.Instance.ShowDialogView("WarningDialogView", showParams);
            (dialogView as UiWarningDialogView).OnWindowClosedAction += OnResetSettingsDialogClosed;
        }

        /// <summary>
        /// Resumes loading whatever close parameter the warning reports.
        /// </summary>
        private void OnResetSettingsDialogClosed(string closeParam)
        {
            ContinueGameLoading();
        }

        private void ContinueGameLoading()
        {
            MainGameLogicManager.Instance.ContinueLoadingGame();
        }
    }
}
