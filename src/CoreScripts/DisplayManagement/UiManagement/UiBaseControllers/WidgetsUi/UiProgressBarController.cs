using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi
{
    /// <summary>
    /// A bar whose fill moves to a new amount over a given time, with the amount shown as a
    /// percentage. It runs on its own Update, since its owner does not tick it.
    /// </summary>
    public class UiProgressBarController : UiBaseWidgetView
    {
        public UISprite FillSprite;
        public UILabel ProgressLabel;

        private float _fromAmount;
        private float _toAmount;
        private float _fillTime;
        private float _elapsedTime;

        protected override void OnInitialize()
        {
            _fromAmount = _toAmount = 0f;
            _fillTime = _elapsedTime = 0f;
            ApplyFillAmount(0f);
        }

        /// <summary>
        /// Moves the fill from where it is now to amount (0 to 1) in time seconds; 0 sets it at once.
        /// </summary>
        public void SetFillAmount(float amount, float time)
        {
            _fromAmount = FillSprite.fillAmount;
            _toAmount = Mathf.Clamp01(amount);
            _fillTime = time;
            _elapsedTime = 0f;
            if (time <= 0f)
            {
                ApplyFillAmount(_toAmount);
            }
        }

        private void Update()
        {
            if (_elapsedTime >= _fillTime)
            {
                return;
            }

            _elapsedTime += Time.deltaTime;
            ApplyFillAmount(Mathf.Lerp(_fromAmount, _toAmount, _elapsedTime / _fillTime));
        }

        private void ApplyFillAmount(float amount)
        {
            FillSprite.fillAmount = amount;
            ProgressLabel.text = Mathf.RoundToInt(amount * 100f) + "%";
        }
    }
}
