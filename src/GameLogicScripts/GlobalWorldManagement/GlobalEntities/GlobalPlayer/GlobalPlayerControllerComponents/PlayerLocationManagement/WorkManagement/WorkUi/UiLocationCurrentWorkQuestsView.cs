/*
 * Drives the in-location work HUD: the leave-work button, the overall room progress widget and one
 * folding task widget per quest room. It starts hidden and waits for the level's "OnLoadFinished"
 * event, then reads the player's quest manager; with no current quest everything stays hidden.
 * With a quest it builds the widgets, subscribes to house events and, at the end of the frame,
 * unfolds the widget for the room the player is in. Later "PlayerCurrentRoomChanged" events move
 * the unfolded widget, and "RoomTaskChanged" events start or stop a pulse on the leave button as
 * total progress reaches or leaves 1. Confirming the leave dialog ends the quest and sends the
 * player to the default house.
 */
using System.Collections;
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DisplayManagement;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using DG.Tweening;
using GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.RealtyManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkUi
{
    public class UiLocationCurrentWorkQuestsView : UiBaseWidgetView, ISubscriber
    {
        [SerializeField] private GameObject _leaveWorkButton;
        /// <summary>
        /// Background colors the leave button tweens between: the target one while the pulse runs,
        /// the default one when it stops.
        /// </summary>
        [SerializeField] private Color _defaultLeaveButtonColor;
        [SerializeField] private Color _targetLeaveButtonColor;

        [Space] [SerializeField] private GameObject _roomsInfoGo;
        [SerializeField] private AllRoomsProgressWidget _homeProgressWidget;
        [SerializeField] private UIWidget _tasksWidget;

        /// <summary>
        /// Assigned in InitializeMainData; the click handler and the house-event subscription that
        /// use it are only hooked up there, after it is set.
        /// </summary>
        private PlayerQuestManager _questManager;

        /// <summary>
        /// Widget unfolded for the room the player is currently in; it is folded again when the
        /// room changes.
        /// </summary>
        private UiRoomTasksInfoWidget _currentRoomWidget;

        /// <summary>
        /// Guards the enable/disable pair, so repeated RoomTaskChanged events neither stack tweens
        /// nor reset a button that is already stopped.
        /// </summary>
        private bool _isButtonAnimationStarted;

        private readonly List<UiRoomTasksInfoWidget> _roomsList = new List<UiRoomTasksInfoWidget>();
        /// <summary>
        /// Maps each quest room to its task widget; used to find the widget to unfold and to
        /// forward update and destroy calls.
        /// </summary>
        private readonly Dictionary<WorkQuestRoomController, UiRoomTasksInfoWidget> _tasksDict = new Dictionary<WorkQuestRoomController, UiRoomTasksInfoWidget>();
        
        /// <summary>
        /// Everything starts hidden, and only the level-state topic is subscribed here; house
        /// events are subscribed later, once a quest exists.
        /// </summary>
        protected override void OnInitialize()
        {
            _leaveWorkButton.SetActive(false);
            _roomsInfoGo.SetActive(false);
            _homeProgressWidget.gameObject.SetActive(false);
            EventBus.Instance.Subscribe(Topic.LevelStateEvents, this);
        }

        private void InitializeMainData()
        {
            // Runs only after the level has finished loading, so the quest manager is read at that
            // point.
            _questManager = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerQuestManager;
            if (_questManager.CurrentQuest == null)
                return;
            
            _leaveWorkButton.SetActive(true);
            _homeProgressWidget.gameObject.SetActive(true);
            _roomsInfoGo.SetActive(true);
            
            // The click handler is attached only when a quest exists; with no quest the button
            // stays hidden.
            UIEventListener.Get(_leaveWorkButton).onClick += OnLeaveWorkClicked;
            
            if (_questManager.CurrentQuest != null)
            {
                InitializeViewsFromCurrentQuest();
                EventBus.Instance.Subscribe(Topic.HouseEvents, this);
            }
            StartCoroutine(WaitAndShowCurrentRoomView());

            // Starts the pulse right away when the loaded quest is already fully done, without
            // waiting for a RoomTaskChanged event.
            if (_questManager.CurrentQuest.GetTotalProgress() >= 1)
            {
                EnableLeaveMissonAnimation();
            }
        }

        /// <summary>
        /// With no current quest the player is sent home directly. Otherwise the choice goes
        /// through the leaving dialog, shown with the passed depth argument.
        /// </summary>
        private void OnLeaveWorkClicked(GameObject go)
        {
            var quest = _questManager.CurrentQuest;
            if (quest == null)
            {
                GoToDefaultPlayerHouse();
                return;
            }
            
            var dialogArgs = new Dictionary<string, object>
            {
                {"depth", 5005}
            };
            var dialog = DisplayManager.Instance.ShowDialogView("LeavingWorkDialogView", dialogArgs) as UiLeavingWorkDialogView;
            dialog.OnWindowClosedAction += OnLeavingWorkDialogClosed;
        }

        /// <summary>
        /// Only the "leave_work" close result ends the quest and leaves; any other result keeps the
        /// player on the job.
        /// </summary>
        private void OnLeavingWorkDialogClosed(string closeParam)
        {
            if (closeParam == "leave_work")
            {
                _questManager.EndCurrentQuest();
                GoToDefaultPlayerHouse();
            }
        }

        private void GoToDefaultPlayerHouse()
        {
            var realtyController = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerRealtyController;
            realtyController.GoToHouse(realtyController.GetPlayerDefaultHouse());
        }

        /// <summary>
        /// The progress widget is initialized, which subscribes it to house events, before SetRooms
        /// counts rooms. Each quest room then gets a new task widget bound to its room controller.
        /// </summary>
        private void InitializeViewsFromCurrentQuest()
        {
            var quest = _questManager.CurrentQuest;
            var roomControllerList = quest.GetAllQuestRoomControllers();
            
            _homeProgressWidget.Initialize();
            _homeProgressWidget.SetRooms(roomControllerList);

            foreach (var roomController in roomControllerList)
            {
                var widget = CreateRoomInfoWidget();
                widget.Initialize();
                widget.SetQuestRoomController(roomController);
                _tasksDict[roomController] = widget;
                _roomsList.Add(widget);
            }
        }

        /// <summary>
        /// Instantiates the "RoomTasksInfoWidget" asset under the tasks widget and returns its
        /// UiRoomTasksInfoWidget component.
        /// </summary>
        private UiRoomTasksInfoWidget CreateRoomInfoWidget()
        {
            var widgetGo = AssetResourcesManager.AddChildFromReference(_tasksWidget.gameObject, "RoomTasksInfoWidget");
            var widget = widgetGo.GetComponent<UiRoomTasksInfoWidget>();
            return widget;
        }
        
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            switch (baseMessage.MessageType)
            {
                case Topic.HouseEvents:
                {
                    switch (baseMessage.MessageName)
                    {
                        case "PlayerCurrentRoomChanged":
                            // The event payload is cast to RoomController; a null room leaves
                            // every widget folded.
                            ShowCurrentRoomInfo((RoomController) baseMessage.CustomData);
                            break;
                        case "RoomTaskChanged":
                            // The pulse follows total quest progress in both directions, so a task
                            // that becomes incomplete again stops it.
                            if (_questManager.CurrentQuest.GetTotalProgress() >= 1f)
                            {
                                EnableLeaveMissonAnimation();
                            }
                            else
                            {
                                DisableLeaveMissonAnimation();
                            }
                            break;
                    }
                    break;
                }
                case Topic.LevelStateEvents when baseMessage.MessageName == "OnLoadFinished":
                    // Unsubscribes first, so a later OnLoadFinished cannot run setup again.
                    EventBus.Instance.Unsubscribe(Topic.LevelStateEvents, this);
                    InitializeMainData();
                    break;
            }
        }

        /// <summary>
        /// Tweens the button background to the target color over 0.2 s and starts an endless yoyo
        /// scale between the current scale and 1.2.
        /// </summary>
        private void EnableLeaveMissonAnimation()
        {
            if (!_isButtonAnimationStarted)
            {
                _isButtonAnimationStarted = true;
                var backgroundSprite = _leaveWorkButton.GetComponentInChildren<UISprite>();
                DOTween.To(() => backgroundSprite.color, value => backgroundSprite.color = value, _targetLeaveButtonColor, 0.2f);
                backgroundSprite.cachedTransform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f).SetLoops(-1, LoopType.Yoyo);
            }
        }
        
        /// <summary>
        /// Kills the tweens on the background's transform, snaps the scale back to one and tweens
        /// the color back to the default.
        /// </summary>
        private void DisableLeaveMissonAnimation()
        {
            if (_isButtonAnimationStarted)
            {
                _isButtonAnimationStarted = false;
                var backgroundSprite = _leaveWorkButton.GetComponentInChildren<UISprite>();
                backgroundSprite.cachedTransform.DOKill();
                backgroundSprite.cachedTransform.localScale = Vector3.one;
                DOTween.To(() => backgroundSprite.color, value => backgroundSprite.color = value, _defaultLeaveButtonColor, 0.2f);
            }
        }

        /// <summary>
        /// Forwards the widget tick to every room widget and to the progress widget.
        /// </summary>
        protected override void OnManualUpdate(float timeDelta)
        {
            foreach (var pair in _tasksDict)
            {
                pair.Value.ManualUpdate(timeDelta);
            }
            _homeProgressWidget.ManualUpdate(timeDelta);
        }

        /// <summary>
        /// Tears down each room widget and drops the house-event subscription.
        /// </summary>
        private void OnDestroy()
        {
            foreach (var pair in _tasksDict)
            {
                pair.Value.ManualDestroy();
            }
            EventBus.Instance.Unsubscribe(Topic.HouseEvents, this);
        }

        /// <summary>
        /// Folds every room widget first, so at most one stays unfolded: the one whose quest room
        /// matches the player's room. A room that is not part of the quest leaves all widgets
        /// folded.
        /// </summary>
        private void ShowCurrentRoomInfo(RoomController roomController)
        {
            foreach (var pair in _tasksDict)
            {
                pair.Value.FoldView();
            }

            if (_currentRoomWidget != null)
            {
                _currentRoomWidget.FoldView();
            }

            var workRoomController = GetWorkQuestRoomController(roomController);
            if (workRoomController != null)
            {
                _currentRoomWidget = _tasksDict[workRoomController];
                _tasksDict[workRoomController].UnfoldView();
            }
        }

        /// <summary>
        /// Looks the quest room up by the room's UniqueId; a null room gives null.
        /// </summary>
        private WorkQuestRoomController GetWorkQuestRoomController(RoomController currentRoomController)
        {
            if (currentRoomController != null)
                return _questManager.GetQuestRoomController(currentRoomController.UniqueId);
            return null;
        }

        /// <summary>
        /// Defers the first unfold to the end of the frame instead of running it inside
        /// InitializeMainData; after that, PlayerCurrentRoomChanged events keep the unfolded widget
        /// in step.
        /// </summary>
        private IEnumerator WaitAndShowCurrentRoomView()
        {
            yield return new WaitForEndOfFrame();
            ShowCurrentRoomInfo(LevelManager.Instance.GameplayManager.Player.PlayerRoomController.CurrentRoomController);
        }
    }
}
