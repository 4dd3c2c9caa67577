/*
 * Work page of the player's PDA: it shows the list of available work locations, a placeholder when
 * there are none, or the view of the work the player is doing now. On initialize it takes the
 * player's work controller and wires the list adapter into the scroll list. Each enable, each
 * refresh, and each "new_work_generated" message on the player work topic rebuilds the list from
 * the controller and picks which of the three views is visible. It listens to the event bus while
 * enabled.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi.CurrentWorkUi;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement;
using GameLogicScripts.GlobalWorldManagement;
using ThirdParty.EndlessScroll;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi.WorkUi
{
    public class UiWorkLocationsView : UiBaseWidgetView, ISubscriber
    {
        [SerializeField]
        private UiCurrentWorkView _currentWorkView;
        [SerializeField]
        private EndlessScrollListWrapper _scrollListWrapper;
        [SerializeField]
        private UiWorkEmptyPlaceholderView _emptyPlaceholder;

        private UiWorkItemsListAdapter _itemsListAdapter;
        private PlayerWorkController _workController;

        protected override void OnInitialize()
        {
            // Reached through the global world's player, so the world and its player controller
            // have to exist when this widget initializes.
            _workController = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerWorkController;
            _itemsListAdapter = new UiWorkItemsListAdapter(_workController.GetAvailableWorkLocations());
            _scrollListWrapper.Initialize();
            _scrollListWrapper.SetAdapter(_itemsListAdapter);
            _currentWorkView.Initialize();
            _emptyPlaceholder.Initialize();
        }

        protected override void OnWidgetEnable()
        {
            UpdateCurrentView();
            // The view is refreshed before subscribing, so it shows current data even if no event
            // arrives.
            EventBus.Instance.Subscribe(Topic.PlayerWorkEvents, this);
        }

        protected override void OnWidgetDisable()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerWorkEvents, this);
        }

        protected override void OnRefreshView()
        {
            UpdateCurrentView();
        }

        private void OnDestroy()
        {
            // Also unsubscribes here, so destruction removes the subscription whether or not the
            // disable path ran.
            EventBus.Instance.Unsubscribe(Topic.PlayerWorkEvents, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            // Other messages on the topic are ignored.
            if (baseMessage.MessageName == "new_work_generated")
                UpdateCurrentView();
        }

        private void UpdateCurrentView()
        {
            // Does nothing while no work controller is set.
            if(_workController == null)
                return;
            _itemsListAdapter.SetNewItems(_workController.GetAvailableWorkLocations());
            // SizeChanged follows SetNewItems so the scroll list lays out the new item count.
            _scrollListWrapper.SizeChanged();

            // There are three outcomes: on work, the current-work view shows alone; not on work
            // with, say, 3 locations, the list shows alone; not on work with 0 locations, the
            // placeholder shows alone.
            if (!_workController.IsOnWorkNow())
            {
                if (_itemsListAdapter.GetItemsCount() > 0)
                {
                    _scrollListWrapper.gameObject.SetActive(true);
                    _emptyPlaceholder.Disable(false);
                }
                else
                {
                    _scrollListWrapper.gameObject.SetActive(false);
                    _emptyPlaceholder.Enable();
                }
                //is selected work is not selected
                _currentWorkView.Disable(false);
            }
            else
            {
                //enable view for current work and disable available work list view
                _scrollListWrapper.gameObject.SetActive(false);
                _emptyPlaceholder.Disable(false);
                _currentWorkView.Enable();
                _currentWorkView.SetWorkLocation(_workController.GetCurrentWorkLocation());
                _currentWorkView.UpdateView();
            }
        }
    }
}
