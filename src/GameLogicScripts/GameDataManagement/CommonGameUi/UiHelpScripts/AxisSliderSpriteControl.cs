/*
 * Drag thumb for a one-axis slider inside a bounds widget. Drags move the thumb on the unlocked
 * axis, clamped to half the widget's size. The current value is the position divided by that
 * half-size, so it stays in -1..1. On release, if a spring force is set, the thumb slides back to
 * the center over manual updates and the value falls to 0; a new drag cancels the return.
 */
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts
{
    public class AxisSliderSpriteControl : UiBaseWidgetView
    {
        [SerializeField]
        private UIWidget _boundsWidget;
        [SerializeField]
        private float _springToOriginalPosForce;
        [SerializeField]
        private bool _lockHorizontalMovement;
        [SerializeField]
        private bool _lockVerticalMovement;

        private float _currentValue;
        private Transform _cachedTransform;
        private float _boundsX;
        private float _boundsY;
        /// <summary>
        /// Converts NGUI's screen-pixel drag delta into UI units; it is read from the first UIRoot.
        /// </summary>
        private float _pixelSizeAdjust;

        private bool _inDragState;
        private bool _inReturnOriginalState;

        private Vector3 _lastPositionOnDrag;

        private float _backSpeed;
        private float _backDistance;
        /// <summary>
        /// Return progress, from 0 at release to above 1 at the center; it is the factor fed to the
        /// Lerp.
        /// </summary>
        private float _currentReturnAmount;

        protected override void OnInitialize()
        {
            _currentValue = 0;
            _cachedTransform = transform;
            _pixelSizeAdjust = UIRoot.list[0].pixelSizeAdjustment;
            _boundsX = _boundsWidget.localSize.x * 0.5f;
            _boundsY = _boundsWidget.localSize.y * 0.5f;

            if (!_lockHorizontalMovement)
            {
                // Speed in half-size units per second: a force of 200 on a half-size of 100 gives
                // 2.
                _backSpeed = _springToOriginalPosForce / _boundsX;
            }
            if (!_lockVerticalMovement)
            {
                _backSpeed = _springToOriginalPosForce / _boundsY;
            }

            if (_springToOriginalPosForce < 0f)
                _springToOriginalPosForce = 0f;
        }

        public float GetCurrentValue()
        {
            return _currentValue;
        }

        public Vector2 GetCurrentValueOnAxis()
        {
            // With the vertical axis locked the value goes on x; with the horizontal axis locked
            // it goes on y; otherwise the result is zero.
            if (_lockVerticalMovement)
                return new Vector2(_currentValue, 0f);
            if (_lockHorizontalMovement)
                return new Vector2(0f, _currentValue);
            else
                return Vector2.zero;
        }

        /// <summary>
        /// Named after NGUI's drag messages, which reach this object by name, so no caller is
        /// needed in this class.
        /// </summary>
        private void OnDragStart()
        {
            _inReturnOriginalState = false;
            _inDragState = true;
        }

        private void OnDrag(Vector2 delta)
        {
            // Before OnInitialize the cached transform and bounds are unset, so drags are ignored.
            if (!Initialized)
                return;
            RepositionOnDrag(delta);
        }

        private void OnDragEnd()
        {
            _inDragState = false;
            // With zero force the thumb stays where it was released.
            if (_springToOriginalPosForce > 0f)
            {
                _lastPositionOnDrag = _cachedTransform.localPosition;
                _currentReturnAmount = 0f;
                CalculateBackDistance();

                _inReturnOriginalState = true;
            }
        }

        protected override void OnManualUpdate(float timeDelta)
        {
            // The return state is checked first. OnDragStart clears it, so a new drag takes over
            // the thumb.
            if (_inReturnOriginalState)
            {
                ReturnToOriginalState(timeDelta);
            }
            else if (_inDragState)
            {
                CalculateCurrentValue();
            }
        }

        private void ReturnToOriginalState(float timeDelta)
        {
            // Once progress passes 1, the thumb snaps exactly to the center and the value resets,
            // ending the return.
            if (_currentReturnAmount > 1f)
            {
                _cachedTransform.localPosition = Vector3.zero;
                _inReturnOriginalState = false;
                _currentValue = 0f;
                return;
            }

            _cachedTransform.localPosition = Vector3.Lerp(_lastPositionOnDrag, Vector3.zero, _currentReturnAmount);

            // Progress grows by backSpeed / backDistance per second, so the return lasts about
            // backDistance / backSpeed seconds. For example, released at x = 50 with half-size 100
            // and backSpeed 2, backDistance is 0.5 and the return takes 0.25 s.
            _currentReturnAmount += (Time.deltaTime * _backSpeed) * (1f / _backDistance);
            CalculateCurrentValue();
        }

        private void CalculateCurrentValue()
        {
            if (!_lockHorizontalMovement)
            {
                // Example: half-size 100 and x at -50 give -0.5.
                _currentValue = _cachedTransform.localPosition.x / _boundsX;
            }
            if (!_lockVerticalMovement)
            {
                _currentValue = _cachedTransform.localPosition.y / _boundsY;
            }
        }

        private void CalculateBackDistance()
        {
            if (!_lockHorizontalMovement)
            {
                // Distance from the center in half-size units; the magnitude covers every
                // coordinate of the released position.
                _backDistance = Mathf.Abs(_lastPositionOnDrag.magnitude / _boundsX);
            }
            if (!_lockVerticalMovement)
            {
                _backDistance = Mathf.Abs(_lastPositionOnDrag.magnitude / _boundsY);
            }
        }

        private void RepositionOnDrag(Vector2 delta)
        {
            var localPos = _cachedTransform.localPosition;

            if (!_lockHorizontalMovement)
            {
                localPos.x = localPos.x + delta.x * _pixelSizeAdjust;
                // Clamping to the half-size keeps the derived value within -1..1.
                localPos.x = Mathf.Clamp(localPos.x, -_boundsX, _boundsX);
            }
            if (!_lockVerticalMovement)
            {
                localPos.y = localPos.y + delta.y * _pixelSizeAdjust;
                localPos.y = Mathf.Clamp(localPos.y, -_boundsY, _boundsY);
            }

            _cachedTransform.localPosition = localPos;
        }
    }
}
