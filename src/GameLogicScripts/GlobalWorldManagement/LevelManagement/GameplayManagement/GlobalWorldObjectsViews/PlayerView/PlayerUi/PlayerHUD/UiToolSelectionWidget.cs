/*
 * Toolbar widget that switches the player between empty hands and the last used tool by publishing
 * inventory selection messages on the event bus. It remembers the last active tool and whether
 * hands mode is on. It keeps the current-tool icon and the two buttons' highlight colors in step
 * with that state. The select-tool button opens a child UiQuickInventoryWidget, which calls back
 * into OnToolSelected when a tool is chosen.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DisplayManagement.UiManagement.ColorSchemeManagement;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
    public class UiToolSelectionWidget : UiBaseWidgetView, IUiButtonLinkedView
    {
        #region Serialize Fields
        [SerializeField]
        private UiButtonController _handsButton;
        [SerializeField]
        private UiButtonController _currentToolButton;
        [SerializeField]
        private UiButtonController _selectToolButton;
        [SerializeField]
        private UiQuickInventoryWidget _quickInventoryView;
        #endregion Serialize Fields

        /// <summary>
        /// Starts on the mop in hands mode, matching the icon and colors set in OnInitialize. This
        /// state is not published to the inventory until a button is clicked.
        /// </summary>
        private CurrentToolType _lastActiveTool = CurrentToolType.Mop;
        private bool _handsMode = true;

        protected override void OnInitialize()
        {
            _handsButton.Initialize(this);
            _currentToolButton.Initialize(this);
            _selectToolButton.Initialize(this);

            // Initializes the quick inventory and then hands over the parent link, so it can
            // report the chosen tool back through OnToolSelected.
            _quickInventoryView.Initialize();
            _quickInventoryView.SetParentView(this);

            RefreshToolIcon();
            RefreshButtonColors();
        }

        #region IUiButtonLinkedView Implementation
        public void ButtonClicked(UiButtonController button)
        {
            if (button == _handsButton)
            {
                _handsMode = true;

                // Hands mode is set locally and announced at once. The published message carries
                // only its name, with no payload.
                EventBus.Instance.Publish(Topic.InventoryEvents, new BaseEventBusMessage(Topic.InventoryEvents, "SelectEmptyHands", null));

                RefreshButtonColors();
            }
            else if (button == _currentToolButton)
            {
                _handsMode = false;
                
                // Re-announces the remembered tool on every click, even if it is already equipped.
                SelectLastActiveTool();

                RefreshButtonColors();
            }
            else if (button == _selectToolButton)
            {
                // Only opens the list. The tool and mode change later, when the list calls
                // OnToolSelected.
                _quickInventoryView.Enable();
            }
        }

        /// <summary>
        /// Maps the remembered tool to its message name; a value outside the four cases publishes
        /// nothing.
        /// </summary>
        private void SelectLastActiveTool()
        {
            if (_lastActiveTool == CurrentToolType.Mop)
            {
                EventBus.Instance.Publish(Topic.InventoryEvents, new BaseEventBusMessage(Topic.InventoryEvents, "SelectMop", null));
            }
            else if(_lastActiveTool == CurrentToolType.PaintRoller)
            {
                EventBus.Instance.Publish(Topic.InventoryEvents, new BaseEventBusMessage(Topic.InventoryEvents, "SelectPaintRoller", null));
            }
            else if (_lastActiveTool == CurrentToolType.SaleTerminal)
            {
                EventBus.Instance.Publish(Topic.InventoryEvents, new BaseEventBusMessage(Topic.InventoryEvents, "SelectSaleTerminal", null));
            }
            else if (_lastActiveTool == CurrentToolType.PuttyKnife)
            {
                EventBus.Instance.Publish(Topic.InventoryEvents, new BaseEventBusMessage(Topic.InventoryEvents, "SelectPuttyKnife", null));
            }
        }

        /// <summary>
        /// Only the four tool values have icons; any other value leaves the current icon unchanged.
        /// </summary>
        private void RefreshToolIcon()
        {
            if (_lastActiveTool == CurrentToolType.Mop)
            {
                _currentToolButton.SetIconSprite("MopIcon");
            }
            else if (_lastActiveTool == CurrentToolType.PaintRoller)
            {
                _currentToolButton.SetIconSprite("PaintRollerIcon");
            }
            else if (_lastActiveTool == CurrentToolType.SaleTerminal)
            {
                _currentToolButton.SetIconSprite("SaleTerminalWhiteIcon");
            }
            else if (_lastActiveTool == CurrentToolType.PuttyKnife)
            {
                _currentToolButton.SetIconSprite("PuttyKnifeIcon");
            }
        }

        /// <summary>
        /// Exactly one of the hands and current-tool buttons gets the selected color, chosen by the
        /// hands flag.
        /// </summary>
        private void RefreshButtonColors()
        {
            if (_handsMode)
            {
                _handsButton.SetIconSpriteColor(GameColorSchemesData.GetColor("selected_tool_icon"));
                _currentToolButton.SetIconSpriteColor(GameColorSchemesData.GetColor("not_selected_tool_icon"));
            }
            else
            {
                _handsButton.SetIconSpriteColor(GameColorSchemesData.GetColor("not_selected_tool_icon"));
                _currentToolButton.SetIconSpriteColor(GameColorSchemesData.GetColor("selected_tool_icon"));
            }
        }

        /// <summary>
        /// Stores a new tool first, then routes it through ButtonClicked on the current-tool
        /// button. That leaves hands mode, publishes the tool and recolors the buttons, and the
        /// icon is refreshed last. Picking the tool that is already remembered does nothing, so
        /// hands mode stays on if it was on.
        /// </summary>
        public void OnToolSelected(CurrentToolType toolType)
        {
            if(toolType != _lastActiveTool)
            {
                _lastActiveTool = toolType;

                ButtonClicked(_currentToolButton);

                RefreshToolIcon();
            }
        }

        public void ButtonPressed(UiButtonController button, bool pressed)
        {
        }
        #endregion IUiButtonLinkedView Implementation
    }
}
