/*
 * Wraps an axis slider. Each manual update advances the drag control, then sets the background's
 * alpha to the absolute slider value, so a value of -0.6 or 0.6 gives alpha 0.6 and the center
 * gives a transparent background. GetControlValue passes the control's axis vector on.
 */
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts
{
    public class AxisSlideController : UiBaseWidgetView
    {
        [SerializeField]
        private AxisSliderSpriteControl _dragObject;
        [SerializeField]
        private UISprite _backgroundSprite;

        protected override void OnInitialize()
        {
            _dragObject.Initialize();
        }

        protected override void OnManualUpdate(float timeDelta)
        {
            _dragObject.ManualUpdate(timeDelta);
            _backgroundSprite.alpha = Mathf.Abs(_dragObject.GetCurrentValue());
        }

        public Vector2 GetControlValue()
        {
            return _dragObject.GetCurrentValueOnAxis();
        }
    }
}
