/*
 * Tracks which house room the player stands in by casting a ray straight down from the player's
 * position every half second and reading the FloorController on whatever it hits. Initialize must
 * supply the player view before the first ManualUpdate, because each check reads that view's
 * transform. A "PlayerCurrentRoomChanged" message carrying the new room, or null, is published on
 * the house events topic only when the room actually changes.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement.WorkQuestModels;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement
{
    public class PlayerRoomController
    {
        public PlayerRoomController()
        {
            
        }
        
        public RoomController CurrentRoomController { get; private set; }
        
        /// <summary>
        /// Layer mask with only bit 9 set, so the ray can hit colliders on layer 9 and no other.
        /// </summary>
        private const int RaycastLayer = 1 << 9;
        /// <summary>
        /// One ray is reused for every check; its direction stays down and only its origin moves.
        /// </summary>
        private Ray _downRay = new Ray(Vector3.zero, Vector3.down);
        private PlayerViewController _playerViewController;
        /// <summary>
        /// Starts at zero, so the first ManualUpdate runs a check at once.
        /// </summary>
        private float _timer;
        
        public void Initialize(PlayerViewController playerViewController)
        {
            _playerViewController = playerViewController;
        }

        public void ManualUpdate(float deltaTime)
        {
            _timer -= deltaTime;
            if (_timer <= 0)
            {
                // The timer is reset rather than added to, so one long frame triggers one check,
                // not several.
                _timer = 0.5f;
                CheckPlayerRoom();
            }
        }
        
        private void CheckPlayerRoom()
        {
            _downRay.origin = _playerViewController.CachedTransform.position;
            // Casts at most 3 units down and ignores trigger colliders.
            if (Physics.Raycast(_downRay, out var hitInfo, 3, RaycastLayer, QueryTriggerInteraction.Ignore))
            {
                var floor = hitInfo.collider.GetComponent<FloorController>();
                if (CurrentRoomController != floor.ParentRoom)
                {
                    CurrentRoomController = floor.ParentRoom;
                    EventBus.Instance.Publish(Topic.HouseEvents
                        , new BaseEventBusMessage(Topic.HouseEvents, "PlayerCurrentRoomChanged", CurrentRoomController));
                }
            }
            else
            {
                // Nothing below the player clears the room only once, so leaving a room publishes
                // a single null change.
                if (CurrentRoomController != null)
                {
                    CurrentRoomController = null;
                    EventBus.Instance.Publish(Topic.HouseEvents
                        , new BaseEventBusMessage(Topic.HouseEvents, "PlayerCurrentRoomChanged", CurrentRoomController));
                }
            }
        }        
    }
}
