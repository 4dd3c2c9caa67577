/*
 * Button that flips an on/off flag on each click and tints its icon with OnColor or OffColor to
 * match. SetState sets the flag without a click. The flag flips before the linked view is
 * notified.
 */
using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi
{
    public class UiToggleButton : UiButtonController
    {
        public Color OnColor;
        public Color OffColor;

        private bool _onState;

        public void SetState(bool isOnState)
        {
            _onState = isOnState;
            UpdateIcon();
        }

        public bool IsOnState()
        {
            return _onState;
        }

        protected override void BeforeButtonClicked()
        {
            _onState = !_onState;
            UpdateIcon();
        }

        private void UpdateIcon()
        {
            SetIconSpriteColor(IsOnState() ? OnColor : OffColor);
        }
    }
}
