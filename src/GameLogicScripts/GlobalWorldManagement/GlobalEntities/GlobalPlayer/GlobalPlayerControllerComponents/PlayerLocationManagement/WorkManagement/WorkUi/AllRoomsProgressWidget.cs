/*
 * Shows how many of the quest's rooms are finished, as "done / total", plus a sprite once all of
 * them are done. SetRooms keeps only rooms that have tasks and recounts. After that, each
 * "RoomTaskChanged" house event triggers a recount, so the widget must be initialized before
 * changes arrive, because initialization is what subscribes it. OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkUi
{
    public class AllRoomsProgressWidget : UiBaseWidgetView, ISubscriber
    {
        [SerializeField] private UILabel _completedPercentLabel;
        [SerializeField] private UISprite _completedSprite;

        /// <summary>
        /// Number of tracked rooms whose progress has reached 1.
        /// </summary>
        private int _currentProgress;

        private readonly List<WorkQuestRoomController> _roomsList = new List<WorkQuestRoomController>();

        protected override void OnInitialize()
        {
            EventBus.Instance.Subscribe(Topic.HouseEvents, this);
        }

        public void SetRooms(List<WorkQuestRoomController> roomsList)
        {
            // Clearing first makes repeated calls replace the tracked set rather than append to
            // it.
            _roomsList.Clear();
            foreach (var roomController in roomsList)
            {
                if(roomController.HasTasks())
                    _roomsList.Add(roomController);
            }
            UpdateProgress();
        }

        private void OnDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.HouseEvents, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            switch (baseMessage.MessageType)
            {
                case Topic.HouseEvents when baseMessage.MessageName == "RoomTaskChanged":
                    UpdateProgress();
                    break;
            }
        }

        private void UpdateView()
        {
            _completedPercentLabel.text = $"{_currentProgress} / {_roomsList.Count}";
            // The sprite shows only when every room with tasks is complete.
            _completedSprite.enabled = _roomsList.Count > 0 && _currentProgress == _roomsList.Count;
        }

        /// <summary>
        /// Starts from the room count and subtracts each room below full progress. For example, 3
        /// rooms with one at 0.5 gives 2, shown as "2 / 3". With no rooms the label reads "0 / 0".
        /// </summary>
        private void UpdateProgress()
        {
            var newProgress = _roomsList.Count;
            foreach (var roomController in _roomsList)
            {
                if(roomController.GetProgress() < 1f)
                    newProgress--;
            }
            _currentProgress = newProgress;
            UpdateView();
        }
    }
}
