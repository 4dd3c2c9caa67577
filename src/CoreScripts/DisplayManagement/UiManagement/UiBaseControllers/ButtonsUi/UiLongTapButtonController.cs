/*
 * Button that reports a long tap. While the button is held, ManualUpdate, which its owner calls
 * each frame, grows a fill sprite toward LongTapTresholdTime. When the time is reached, it ends
 * the press and notifies the linked view with a released state. Releasing earlier resets the timer
 * and the fill.
 */
namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi
{
    public class UiLongTapButtonController : UiButtonController
    {
        [UnityEngine.SerializeField] protected UISprite FillSprite;
        [UnityEngine.SerializeField] protected float LongTapTresholdTime;
        private float _pressedTime;

        protected override void OnInitialize()
        {
            FillSprite.fillAmount = 0;
            _pressedTime = 0;
        }

        protected override void AfterOnButtonPressed()
        {
            if (!PressedState)
            {
                _pressedTime = 0;
                FillSprite.fillAmount = 0;
            }
        }

        public void ManualUpdate(float deltaTime)
        {
            if (PressedState)
            {
                _pressedTime += deltaTime;
                // E.g. threshold 2 s, held 0.5 s: fill 0.25.
                FillSprite.fillAmount = _pressedTime / LongTapTresholdTime;

                if (_pressedTime >= LongTapTresholdTime)
                {
                    // Clearing PressedState here makes the finger's later release match it, so
                    // OnButtonPressed ignores that release and the linked view hears one release.
                    PressedState = false;
                    // _pressedTime is reset only after this call, so IsLongTap returns true inside
                    // it and false afterwards.
                    LinkedView.ButtonPressed(this, PressedState);
                    _pressedTime = 0;
                    FillSprite.fillAmount = 0;
                }
            }
        }

        public bool IsLongTap()
        {
            return _pressedTime >= LongTapTresholdTime;
        }
    }
}
