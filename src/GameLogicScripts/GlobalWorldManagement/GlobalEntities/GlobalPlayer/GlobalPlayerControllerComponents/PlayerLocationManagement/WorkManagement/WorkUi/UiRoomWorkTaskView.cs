/*
 * Shows one row for every task of one type in a room, naming one active task and its done/total
 * count. AddLinkedTask subscribes the row to each task it links; when a task broadcasts
 * "TaskChanged", the row picks the active task again and redraws its labels. OnManualDestroy
 * unsubscribes from every linked task that is not null.
 */
using System;
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.ModelViewEvent;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ConcreteItemBaseProperties;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkUi
{
	public class UiRoomWorkTaskView : UiBaseWidgetView, IModelViewSubscriber
	{
		[SerializeField] private UILabel _taskNameLabel;
		[SerializeField] private UILabel _taskAmountLabel;


		/// <summary>
		/// The linked task whose text and count are shown; null until the first task is linked.
		/// </summary>
		private WorkQuestTask _activeTask;
		private readonly List<WorkQuestTask> _linkedTasks = new List<WorkQuestTask>();

		public void AddLinkedTask(WorkQuestTask roomTaskModel)
		{
			_linkedTasks.Add(roomTaskModel);
			roomTaskModel.Subscribe(this);

			// Passing the current active task keeps it while it is still open, and a null or
			// completed one makes the row scan again, so the first task added becomes active.
			UpdateActiveTask(_activeTask);
			UpdateView();
		}

		private void UpdateView()
		{
			if (_activeTask != null)
			{
				if (_activeTask.TaskType == WorkQuestTaskType.RemoveGarbage)
				{
					_taskNameLabel.text = Localization.Get("task_name-remove_garbage");
				} else if (_activeTask.TaskType == WorkQuestTaskType.RemoveDirt)
				{
					_taskNameLabel.text = Localization.Get("task_name-clean_dirt");
				} else if (_activeTask.TaskType == WorkQuestTaskType.ChangeRoomSurfaceItem)
				{
					// Surface tasks read as a paint, wallpaper or tile hint followed by the quoted
					// item name; an item whose surface properties are not initialized gives an
					// empty hint key.
					_taskNameLabel.text = string.Format(@"{0} ""{1}""", Localization.Get(GetHintBySurfaceItemItem(_activeTask.RequiredItem)),
						Localization.Get(_activeTask.RequiredItem.BaseProperties.LocalizedName));
				} else if (_activeTask.TaskType == WorkQuestTaskType.PlaceItem)
				{
					_taskNameLabel.text = string.Format(@"{0} : ""{1}""", Localization.Get("task_name-place_item"), Localization.Get(_activeTask.RequiredItem.BaseProperties.LocalizedName));
				}
				// The count shows work done, not work left: StartTaskAmount 5 with TaskAmount 2
				// remaining shows "3/5".
				_taskAmountLabel.text = string.Format("{0}/{1}", _activeTask.StartTaskAmount - _activeTask.TaskAmount, _activeTask.StartTaskAmount);
			}
			else
			{
				_taskNameLabel.text = string.Empty;
				_taskAmountLabel.text = string.Empty;
			}
		}

		public void OnNewMessage(IModelViewEventBroadcaster model, string type, object body = null)
		{
			if (type == "TaskChanged")
			{
				// A model that is not a WorkQuestTask casts to null, which makes UpdateActiveTask
				// scan the list again.
				UpdateActiveTask(model as WorkQuestTask);
				UpdateView();
			}
		}

		protected override void OnManualDestroy()
		{
			foreach (WorkQuestTask t in _linkedTasks)
			{
				if (t != null)
				{
					t.Unsubscribe(this);
				}
			}
		}

		/// <summary>
		/// An updated task that is still open becomes active even if earlier ones are open too.
		/// Otherwise the first open linked task wins, or the last one if all are done, so a
		/// finished row stays showing e.g. "5/5". With tasks A done and B and C open, A reporting
		/// its completion makes B active. An empty list leaves the passed task active.
		/// </summary>
		private void UpdateActiveTask(WorkQuestTask lastUpdatedTask)
		{
			if (lastUpdatedTask == null || lastUpdatedTask.IsCompleted)
			{
				for (int i = 0; i < _linkedTasks.Count; i++)
				{
					WorkQuestTask task = _linkedTasks[i];
					if (!task.IsCompleted || i == _linkedTasks.Count - 1)
					{
						_activeTask = task;
						return;
					}
				}
			}
			_activeTask = lastUpdatedTask;
		}

		/// <summary>
		/// Any surface type other than Paint or Wallpaper gets the tile key.
		/// </summary>
		private string GetHintBySurfaceItemItem(ItemBase item)
		{
			ItemPropertiesSurface surfaceProperties = item.SurfaceProperties;
			if (surfaceProperties.Initialized)
			{
				if (surfaceProperties.SurfaceType == GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects.SurfaceState.Paint)
				{
					return "task_name-change_room_surface_paint";
				}
				else if (surfaceProperties.SurfaceType == GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects.SurfaceState.Wallpaper)
				{
					return "task_name-change_room_surface_wallpaper";
				}
				else
				{
					return "task_name-change_room_surface_tile";
				}
			}
			return string.Empty;
		}
	}
}
