/*
 * Drives the player's HUD controls panel from UI mode-change events. It initializes five
 * sub-views, starts with all of them hidden, and subscribes to UiModeChange broadcasts. Each
 * mode-change message named "PlayerControlsMode" goes through SetControlsMode, which applies a
 * fixed enable/disable pattern to the sub-views. Per-frame ticks reach only the action buttons and
 * the quest list. Teardown unsubscribes from the broadcaster before destroying the common controls
 * view.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.GlobalPlayerUi;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkUi;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
    public class UiPlayerControlsPanel : UiBasePanelView, IUiEventSubscriber
    {
        #region Serialize Fields
        [SerializeField]
        private UiMoneyWidgetView _moneyWidgetView;
        [SerializeField]
        private UiLocationCurrentWorkQuestsView _currentQuestsView;
        [SerializeField]
        private UiActionButtonsView _actionButtons;
        [SerializeField]
        private UiGroundplacedButtonsView _groundplacedButtons;
        [SerializeField]
        private UiCommonPlayerControlsView _commonPlayerControlsView;
        #endregion Serialize Fields

        protected override void OnInitialize(Dictionary<string, object> showParams)
        {
            _moneyWidgetView.Initialize();
            _currentQuestsView.Initialize();
            _actionButtons.Initialize();
            _groundplacedButtons.Initialize();
            _commonPlayerControlsView.Initialize();

            // Starts in Off so nothing is visible until the first mode message arrives. It comes
            // after the Initialize calls so every sub-view is initialized before it is disabled.
            SetControlsMode(PlayerControlsMode.Off);

            // Subscribing last means no mode message can reach SetControlsMode before the
            // sub-views are initialized.
            UiEventsBroadcaster.Instance.Subscribe(UiEventType.UiModeChange, this);
        }

        protected override void OnShow()
        {
            // Showing the panel enables the action buttons whatever the last received mode was. In
            // Off mode they become visible while the other sub-views stay hidden.
            _actionButtons.Enable();
        }

        /// <summary>
        /// Every branch sets the state of all five sub-views, so a mode never inherits visibility
        /// from the previous one. A value that matches no branch leaves everything as it was.
        /// EmptyHands and MeleeItem give the same layout, with the ground-placed buttons hidden.
        /// </summary>
        private void SetControlsMode(PlayerControlsMode controlsMode)
        {
            if (controlsMode == PlayerControlsMode.Off)
            {
                _moneyWidgetView.Disable(false);
                _currentQuestsView.Disable(false);
                _actionButtons.Disable(false);
                _groundplacedButtons.Disable(false);
                _commonPlayerControlsView.Disable(false);
            }
            else if (controlsMode == PlayerControlsMode.EmptyHands)
            {
                _moneyWidgetView.Enable();
                _currentQuestsView.Enable();
                _actionButtons.Enable();
                _groundplacedButtons.Disable(false);
                _commonPlayerControlsView.Enable();
            }
            else if (controlsMode == PlayerControlsMode.MeleeItem)
            {
                _moneyWidgetView.Enable();
                _currentQuestsView.Enable();
                _actionButtons.Enable();
                _groundplacedButtons.Disable(false);
                _commonPlayerControlsView.Enable();
            }
            else if (controlsMode == PlayerControlsMode.ConstructionItem)
            {
                _moneyWidgetView.Enable();
                _currentQuestsView.Enable();
                _actionButtons.Enable();
                _groundplacedButtons.Enable();
                // Construction and interior placing both show the ground-placed buttons and differ
                // only in the flag passed to SetMode: true here, false for InteriorPlacerItem.
                _groundplacedButtons.SetMode(true);
                _commonPlayerControlsView.Enable();
            }
            else if (controlsMode == PlayerControlsMode.InteriorPlacerItem)
            {
                _moneyWidgetView.Enable();
                _currentQuestsView.Enable();
                _actionButtons.Enable();
                _groundplacedButtons.Enable();
                _groundplacedButtons.SetMode(false);
                _commonPlayerControlsView.Enable();
            }
        }

        #region IUiEventSubscriber Implementation
        public void ReceiveUiEvent(UiEventBase uiEvent)
        {
            // Every UiModeChange reaches this panel, so the message name check drops mode changes
            // that carry any other name.
            if (uiEvent.MessageType == UiEventType.UiModeChange && uiEvent.MessageName == "PlayerControlsMode")
            {
                UiModeChangeMessage modeChangeMessage = uiEvent as UiModeChangeMessage;

                // Falls back to Off when the payload is not a PlayerControlsMode. For example, a
                // null description hides all controls instead of failing on the unboxing cast.
                PlayerControlsMode controlsMode = (modeChangeMessage.ModeDescription is PlayerControlsMode) ? (PlayerControlsMode)modeChangeMessage.ModeDescription : PlayerControlsMode.Off;

                SetControlsMode(controlsMode);
            }
        }
        #endregion IUiEventSubscriber Implementation

        protected override void OnManualUpdate(float deltaTime)
        {
            _actionButtons.ManualUpdate(deltaTime);
            _currentQuestsView.ManualUpdate(deltaTime);
        }

        protected override void OnManualDestroy()
        {
            // Unsubscribes before destroying the sub-view, so no later mode message can reach a
            // panel that is being torn down.
            UiEventsBroadcaster.Instance.Unsubscribe(UiEventType.UiModeChange, this);
            _commonPlayerControlsView.ManualDestroy();
        }
    }
}
