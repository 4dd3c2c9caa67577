/*
 * Pop-up list of four tool buttons that reports the chosen tool to its parent
 * UiToolSelectionWidget and then hides itself. The parent initializes it and passes itself in
 * through SetParentView. Clicking any listed button or the close collider hides the widget.
 */
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
    public class UiQuickInventoryWidget : UiBaseWidgetView, IUiButtonLinkedView
    {
        #region Serialize Fields
        [SerializeField]
        private GameObject _closeCollider;
        [SerializeField]
        private UiButtonController _mopButton;
        [SerializeField]
        private UiButtonController _paintRollerButton;
        [SerializeField]
        private UiButtonController _saleTerminalButton;
        [SerializeField]
        private UiButtonController _puttyKnifeButton;
        #endregion Serialize Fields

        private UiToolSelectionWidget _parentView;

        protected override void OnInitialize()
        {
            _mopButton.Initialize(this);
            _paintRollerButton.Initialize(this);
            _saleTerminalButton.Initialize(this);
            _puttyKnifeButton.Initialize(this);

            // The close collider only hides the widget. The parent is not told, so the current
            // tool and mode stay as they were.
            UIEventListener.Get(_closeCollider).onClick += OnCloseClicked;
        }

        /// <summary>
        /// Must be called before any tool button is clicked, since ButtonClicked forwards the
        /// choice through this reference.
        /// </summary>
        public void SetParentView(UiToolSelectionWidget parentView)
        {
            _parentView = parentView;
        }

        private void OnCloseClicked(GameObject go)
        {
            Disable(false);
        }

        #region IUiButtonLinkedView Implementation
        public void ButtonClicked(UiButtonController button)
        {
            // Hides the list first for every button. A button matching none of the four fields
            // hides the widget without selecting anything.
            Disable(false);

            if (button == _mopButton)
            {
                _parentView.OnToolSelected(CurrentToolType.Mop);
            }
            else if (button == _paintRollerButton)
            {
                _parentView.OnToolSelected(CurrentToolType.PaintRoller);
            }
            else if (button == _saleTerminalButton)
            {
                _parentView.OnToolSelected(CurrentToolType.SaleTerminal);
            }
            else if (button == _puttyKnifeButton)
            {
                _parentView.OnToolSelected(CurrentToolType.PuttyKnife);
            }
        }

        public void ButtonPressed(UiButtonController button, bool pressed)
        {
        }
        #endregion IUiButtonLinkedView Implementation
    }
}
