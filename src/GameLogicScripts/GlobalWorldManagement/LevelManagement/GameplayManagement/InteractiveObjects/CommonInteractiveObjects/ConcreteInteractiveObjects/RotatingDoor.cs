using CoreScripts.SoundManagement;
using DG.Tweening;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CommonInteractiveObjects.ConcreteInteractiveObjects
{
    /// <summary>
    /// Дверь вращающаяся по вертикальной оси.
    /// </summary>
    public class RotatingDoor : MonoBehaviour, ICommonInteractiveObject
    {
        /// <summary>
        /// Selects which closed angle is used, 180 or 0, and mirrors the opening direction.
        /// </summary>
        public bool LeftToRight;

        private Transform _cachedTransform;
        private bool _isOpened;
        private string _currentKeySoundName;

        private void Awake()
        {
            _cachedTransform = transform;
            // Random.Range with integers excludes the maximum, so this picks door_key_1 or
            // door_key_2 once per door.
            _currentKeySoundName = "door_key_" + Random.Range(1, 3);
        }

        public void Use()
        {
            Vector3 target = _cachedTransform.localRotation.eulerAngles;
            // Closing snaps back to a fixed angle; opening picks ±90 from where the player stands.
            target.y = _isOpened ? LeftToRight ? 180f : 0f : GetOpenAngleForPlayer();

            // Calling this again during an unfinished tween starts a new tween without stopping
            // the old one.
            _cachedTransform.DOLocalRotate(target, 0.5f);
            _isOpened = !_isOpened;
            SoundManager.Instance.PlayGameFxForced(_isOpened ? _currentKeySoundName : "install_furniture");
        }

        /// <summary>
        /// В зависимости от того в какую сторону смотрит игрок, определяет
        /// в какую сторону двери нужно открыться.
        /// т.е. открытие так, чтобы не пересекались со стеной или полом или другими объектами.
        /// </summary>
        /// <returns></returns>
        private float GetOpenAngleForPlayer()
        {
            // Opens away from the player: if the door faces the player, the angle is +90,
            // otherwise -90.
            float angle = Vector3.Angle(_cachedTransform.position - LevelManager.Instance.GameplayManager.Player
                .CachedTransform.position, _cachedTransform.forward) > 90 ? 90 : -90;
            
            if (LeftToRight)
            {
                angle *= -1;
            }

            return angle;
        }
    }
}
