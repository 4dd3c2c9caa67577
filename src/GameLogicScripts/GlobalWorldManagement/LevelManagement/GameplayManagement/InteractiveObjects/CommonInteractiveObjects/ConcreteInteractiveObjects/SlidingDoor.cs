using CoreScripts.SoundManagement;
using DG.Tweening;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CommonInteractiveObjects.ConcreteInteractiveObjects
{
    /// <summary>
    /// Дверь сдвигающаяся по горизонтальной оси. </br>
    /// <i>Изменение пивота, чтобы вращать по оси отличной от той где в данный
    /// момент пивот редактором сделать невозможно.</i>
    /// </summary>
    public class SlidingDoor : MonoBehaviour, ICommonInteractiveObject
    {
        /// <summary>
        /// Local-space X offset applied when the door opens; it may be negative.
        /// </summary>
        public float HorizontalShift;

        private Vector3 _startPosition;
        private Transform _cachedTransform;
        private bool _isOpened;

        private void Awake()
        {
            _cachedTransform = transform;
            _startPosition = _cachedTransform.localPosition;
        }

        public void Use()
        {
            // The state flips immediately, so a second Use during the tween reverses toward the
            // other target.
            _cachedTransform.DOLocalMoveX(_isOpened ? _startPosition.x : _startPosition.x + HorizontalShift, 0.75f)
                .SetEase(Ease.InOutQuad);
            _isOpened = !_isOpened;
        }
    }
}
