/*
 * A button holding an integer clamped to a min-max range, shown as a fill bar and, optionally, as
 * a text label chosen by progress. A click adds _changeStep, and wraps to the minimum once the
 * value sits at the maximum. The drag handlers map horizontal pixels to value changes over a fixed
 * 400-pixel width for the whole range. After each change the fill and the label are redrawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi
{
    public class UiSliderButton : UiButtonController
    {
        [SerializeField] private UISprite _filledBarSprite;
        private int _currentValue;
        private int _minValue;
        private int _maxValue;
        private int _changeStep;

        /// <summary>
        /// Drag state: the value when the drag started, the last value drawn, pixels per unit of
        /// value, and the drag summed since the start.
        /// </summary>
        private int _onDragStartValue;
        private int _prevOnDragValue;
        private float _pixelsInStep;
        private Vector2 _fullDragDelta;

        /// <summary>
        /// Progress thresholds mapped to labels. UpdateTextData takes the first key that exceeds
        /// the progress, in the dictionary's enumeration order, not sorted by key.
        /// </summary>
        private Dictionary<float, string> _textLabelsToValues;
        private bool _invertedFill;

        public int CurrentValue
        {
            get { return _currentValue; }
            // Clamps without notice; e.g. with range 0..10, setting 15 stores 10.
            set
            {
                if (value < _minValue)
                {
                    _currentValue = _minValue;
                }
                else if (value > _maxValue)
                {
                    _currentValue = _maxValue;
                }
                else
                {
                    _currentValue = value;
                }
            }
        }

        public void SetData(int minValue, int maxValue, int currentValue, int changeStep)
        {
            _minValue = minValue;
            _maxValue = maxValue;
            _changeStep = changeStep;
            // Assigned after the bounds, because the setter clamps against them.
            CurrentValue = currentValue;
            const float slideUiWidth = 400f;

            int rangeSize = _maxValue - _minValue;
            if (rangeSize <= 0) rangeSize = 1;
            // E.g. range 0..20 gives 400 / 20 = 20 pixels per unit. An empty or reversed range is
            // treated as size 1, which avoids dividing by zero.
            _pixelsInStep = slideUiWidth / rangeSize;

            UpdateFilledSprite();
        }

        public void SetTextData(Dictionary<float, string> textLabelsToValues)
        {
            _textLabelsToValues = textLabelsToValues;
            UpdateTextData();
        }

        public void SetInvertedProgressFill(bool invertedFill)
        {
            _invertedFill = invertedFill;
        }

        public void UpdateTextData()
        {
            if (_textLabelsToValues == null)
                return;
            // An empty range counts as no progress, as SetData's drag width takes it as one unit.
            float progressAmount = (float) (CurrentValue - _minValue) / Mathf.Max(1, _maxValue - _minValue);
            foreach (KeyValuePair<float, string> keyValuePair in _textLabelsToValues)
            {
                // Progress equal to a key does not match it. If no key exceeds the progress, the
                // label stays as it was. E.g. keys 0.5 then 1.01 with progress 0.5 give the second
                // label.
                if (progressAmount < keyValuePair.Key)
                {
                    Label.text = keyValuePair.Value;
                    return;
                }
            }
        }

        private void UpdateFilledSprite()
        {
            // E.g. range 10..30, value 15: (15 - 10) / 20 = 0.25, and the inverted bar shows 0.75.
            float progressAmount = (float) (CurrentValue - _minValue) / Mathf.Max(1, _maxValue - _minValue);
            if (!_invertedFill)
                _filledBarSprite.fillAmount = progressAmount;
            else
                _filledBarSprite.fillAmount = 1 - progressAmount;
        }

        protected override void BeforeButtonClicked()
        {
            // A step that overshoots is clamped to the maximum first, so the next click wraps;
            // e.g. range 0..10, step 4: 0, 4, 8, 10, 0.
            if (CurrentValue == _maxValue)
            {
                CurrentValue = _minValue;
            }
            else
            {
                CurrentValue += _changeStep;
            }

            UpdateFilledSprite();
            UpdateTextData();
        }

        private void OnDragStart()
        {
            _fullDragDelta = Vector2.zero;
            _onDragStartValue = _currentValue;
            _prevOnDragValue = _onDragStartValue;
        }

        private void OnDrag(Vector2 dragDelta)
        {
            _fullDragDelta += dragDelta;
            // Measured from the drag start, not per frame, so rounding errors do not build up; it
            // is cut toward zero, so a whole step's width is needed in either direction.
            int deltaValue = (int) (_fullDragDelta.x / _pixelsInStep);
            // An inverted bar fills the other way, so dragging right lowers the value.
            if (_invertedFill)
                deltaValue *= -1;
            CurrentValue = _onDragStartValue + deltaValue;
            // Redraws only when the clamped value actually changes.
            if (_prevOnDragValue != CurrentValue)
            {
                _prevOnDragValue = CurrentValue;
                UpdateFilledSprite();
                UpdateTextData();
            }
        }

        private void OnDragFinish()
        {
            _fullDragDelta = Vector2.zero;
        }
    }
}
