/*
 * Slides a set of window parts up by VerticalShift and back down, toggling between the two on each
 * Use with a 0.75 second tween.
 */
using DG.Tweening;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CommonInteractiveObjects.ConcreteInteractiveObjects
{
    /// <summary>
    /// Окно открывающееся вертикально.
    /// </summary>
    public class VerticalOpenWindow : MonoBehaviour, ICommonInteractiveObject
    {
        /// <summary>
        /// Двигающиеся части в окне.
        /// Должны быть между собой связаны через SetParent.
        /// </summary>
        public Transform[] OpeningParts;

        public float VerticalShift = 1;

        private Vector3 _startPosition;
        private bool _isOpened;

        private void Awake()
        {
            if (OpeningParts != null && OpeningParts.Length > 0)
            {
                // Only the first part's local position is recorded, and every part moves to a Y
                // value based on it.
                _startPosition = OpeningParts[0].localPosition;
            }
        }

        public void Use()
        {
            if (OpeningParts == null || OpeningParts.Length == 0)
            {
                return;
            }

            for (int i = 0; i < OpeningParts.Length; i++)
            {
                // Example: a start Y of 0.2 and a shift of 1 send each part to 1.2 on opening and
                // back to 0.2 on closing.
                OpeningParts[i].DOLocalMoveY(_isOpened ? _startPosition.y : _startPosition.y + VerticalShift, 0.75f);
            }

            _isOpened = !_isOpened;
        }
    }
}
