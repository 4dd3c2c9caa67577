/*
 * Shows a room's work-task progress as a room name, a completion percent, a done marker and one
 * row per task type in a table. SetQuestRoomController spreads the room's tasks over at most four
 * row views, one per supported type, creating each row from the "RoomTaskItemView" reference the
 * first time its type appears. OnManualUpdate then polls the controller's progress and redraws the
 * percent only when the value changes. UnfoldView and FoldView toggle visibility; unfolding plays
 * a short tween, folding hides at once. OnInitialize must run before SetQuestRoomController, which
 * uses the widgets cached there.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using DG.Tweening;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkUi
{
    public class UiRoomTasksInfoWidget : UiBaseWidgetView
    {
        /// <summary>
        /// Guards both FoldView and UnfoldView so a repeated call does nothing; its start value
        /// comes from the inspector, so with false set there, UnfoldView does nothing until
        /// FoldView has run once.
        /// </summary>
        [SerializeField] private bool _isFolded;
        [SerializeField] private UILabel _roomNameLabel;
        [SerializeField] private UILabel _completedPercentLabel;
        [SerializeField] private UISprite _completedSprite;
        [SerializeField] private UITable _tasksGrid;
        [SerializeField] private UIWidget _fadeGroup;

        private WorkQuestRoomController _roomController;
        private float _currentProgress;

        private UIWidget _mainWidget;
        private UIWidget _gridWidget;

        /// <summary>
        /// One slot per supported task type, indexed by GetIndexByType; a slot stays null until a
        /// task of that type is added.
        /// </summary>
        private readonly UiRoomWorkTaskView[] _workTaskViews = new UiRoomWorkTaskView[4];

        protected override void OnInitialize()
        {
            _mainWidget = GetComponent<UIWidget>();
            _gridWidget = _tasksGrid.GetComponent<UIWidget>();
        }

        public void SetQuestRoomController(WorkQuestRoomController roomController)
        {
            _roomController = roomController;
            _roomNameLabel.text = Localization.Get(_roomController.GetParentRoomName());
            List<WorkQuestTask> taskList = _roomController.GetTasks();
            // Tasks of the same type share one row: two RemoveDirt tasks both land in slot 0 as
            // linked tasks of the same view.
            foreach (WorkQuestTask t in taskList)
            {
                UiRoomWorkTaskView workTaskView = GetTaskViewByType(t.TaskType);
                workTaskView.AddLinkedTask(t);
            }

            // The table is laid out again after new rows were added as its children.
            _tasksGrid.Reposition();
            UpdateView();

            _mainWidget.pivot = UIWidget.Pivot.Left;
            _gridWidget.pivot = UIWidget.Pivot.Top;
        }

        private UiRoomWorkTaskView GetTaskViewByType(WorkQuestTaskType type)
        {
            // An unsupported type gives -1 here, and indexing the array with it throws before any
            // row is made.
            int typeIndex = GetIndexByType(type);
            UiRoomWorkTaskView result = _workTaskViews[typeIndex];
            if (result == null)
            {
                GameObject newView = AssetResourcesManager.AddChildFromReference(_tasksGrid.gameObject, "RoomTaskItemView");
                result = newView.GetComponent<UiRoomWorkTaskView>();
                // Rows for these two types are given a height of 100, as their text also carries
                // an item name.
                if (type == WorkQuestTaskType.ChangeRoomSurfaceItem || type == WorkQuestTaskType.PlaceItem)
                {
                    result.GetComponent<UIWidget>().height = 100;
                }

                _workTaskViews[typeIndex] = result;
            }

            return result;
        }

        public void UnfoldView()
        {
            if (!_isFolded) return;
            _isFolded = false;
            Enable();
            // The widget starts collapsed: no width, transparent, and with the grid flattened, so
            // each tween below grows it from that state.
            _mainWidget.cachedTransform.localScale = new Vector3(0, 1, 1);
            _fadeGroup.alpha = 0;
            _gridWidget.transform.localScale = new Vector3(1, 0, 1);

            // Append chains the tweens one after another: width first, then fade, then grid
            // height, 0.2 s each, 0.6 s in all.
            Sequence seq = DOTween.Sequence();

            seq.Append(_mainWidget.cachedTransform.DOScaleX(1, 0.2f));
            seq.Append(DOTween.To(() => _fadeGroup.alpha, value => _fadeGroup.alpha = value, 1, 0.2f));

            seq.Append(_gridWidget.cachedTransform.DOScaleY(1, 0.2f));

            seq.Play();
        }

        public void FoldView()
        {
            if (_isFolded) return;
            _isFolded = true;
            // Folding hides the widget right away, with no tween.
            Disable();
        }

        public Transform GetTransform()
        {
            return transform;
        }

        protected override void OnManualUpdate(float timeDelta)
        {
            if (_roomController != null)
            {
                float newProgress = _roomController.GetProgress();
                // Exact comparison, so the labels are rebuilt only on a real change;
                // _currentProgress starts at 0, so the first view shows "0%" until a different
                // value is polled.
                if (_currentProgress != newProgress)
                {
                    _currentProgress = newProgress;
                    UpdateView();
                }
            }
        }

        private void UpdateView()
        {
            // Progress is a fraction; e.g. 0.456 gives 45.6, formatted with no decimals as "46%".
            _completedPercentLabel.text = (100 * _currentProgress).ToString("F0") + "%";
            // The marker shows above 0.99, so 0.992 shows it while the label still reads "99%".
            if (_currentProgress > 0.99f)
            {
                _completedSprite.enabled = true;
            }
            else
            {
                _completedSprite.enabled = false;
            }
        }

        protected override void OnManualDestroy()
        {
            // Only rows that were created are destroyed; each one unsubscribes from its linked
            // tasks.
            for (int i = 0; i < _workTaskViews.Length; i++)
            {
                if (_workTaskViews[i] != null)
                {
                    _workTaskViews[i].ManualDestroy();
                }
            }
          
        }

        /// <summary>
        /// Maps the four supported types onto slots 0 to 3, matching the size of _workTaskViews.
        /// </summary>
        private int GetIndexByType(WorkQuestTaskType type)
        {
            switch (type)
            {
                case WorkQuestTaskType.RemoveDirt:
                    return 0;
                case WorkQuestTaskType.RemoveGarbage:
                    return 1;
                case WorkQuestTaskType.ChangeRoomSurfaceItem:
                    return 2;
                case WorkQuestTaskType.PlaceItem:
                    return 3;
                default:
                    Debug.LogError("Work Quest Task Type " + type + " is not supported");
                    return - 1;
            }
        }
    }
}
