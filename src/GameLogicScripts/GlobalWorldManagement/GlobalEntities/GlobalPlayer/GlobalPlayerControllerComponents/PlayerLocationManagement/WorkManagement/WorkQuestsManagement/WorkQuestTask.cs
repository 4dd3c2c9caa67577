/*
 * Tracks one countable work-quest objective: how many units remain out of a starting amount,
 * whether it is done, and which item it involves. A task is built either fresh from a template or
 * restored from a WorkQuestTaskSaveModel. GetSaveModel produces that model again, and
 * WorkQuestTaskSaveModel turns it into JSON using the task-type string mapping kept here. Progress
 * changes go through RemoveTaskAmount or SetNewTaskAmountDone. Both keep the remaining amount at
 * zero or above and publish "TaskChanged" to subscribed views through the embedded broadcaster.
 */
using System;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.ModelViewEvent;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement.WorkQuestModels;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement
{
    /// <summary>
    /// Единица квеста по работе (в квесте мб несколько таких)
    /// </summary>
    public class WorkQuestTask : IModelViewEventBroadcaster
    {
        public string TaskId { get; private set; }
        public bool IsCompleted { get; private set; }

        public WorkQuestTaskType TaskType { get; private set; }

        /// <summary>
        /// Both amounts are public fields, so assigning them directly skips the completion check
        /// and sends no TaskChanged event. StartTaskAmount is the total required; TaskAmount is
        /// what is still left.
        /// </summary>
        public int StartTaskAmount;
        public int TaskAmount;

        /// <summary>
        /// True only for tasks built from a template; a task restored from a save always starts as
        /// false.
        /// </summary>
        public bool NewTask { get; private set; }

        public ItemBase RequiredItem { get; private set; }
        
        private readonly ModelViewEventBroadcaster _eventBroadcaster = new ModelViewEventBroadcaster();

        /// <summary>
        /// Restores a task exactly as saved, including its completion flag, without checking that
        /// flag against the amounts.
        /// </summary>
        public WorkQuestTask(WorkQuestTaskSaveModel saveModel)
        {
            TaskId = saveModel.TaskId;
            TaskType = saveModel.TaskType;
            TaskAmount = saveModel.RemainingAmount;
            StartTaskAmount = saveModel.StartAmount;
            IsCompleted = saveModel.IsCompleted;
            RequiredItem = saveModel.RequiredItem;
            NewTask = false;
        }

        /// <summary>
        /// Creates an unstarted task whose remaining amount equals the template's RequiredCount.
        /// </summary>
        public WorkQuestTask(WorkQuestTaskTemplate taskTemplate)
        {
            TaskId = taskTemplate.TaskId;
            TaskType = taskTemplate.TaskType;
            IsCompleted = false;
            RequiredItem = taskTemplate.RequiredItem;
            StartTaskAmount = taskTemplate.RequiredCount;
            TaskAmount = StartTaskAmount;
            NewTask = true;
        }

        /// <summary>
        /// Counts down by a delta. For example, 2 left minus 3 gives -1, which is clamped to 0 and
        /// marks the task complete. This path never clears IsCompleted, and it publishes
        /// TaskChanged on every call.
        /// </summary>
        public void RemoveTaskAmount(int amountToRemove = 1)
        {
            TaskAmount -= amountToRemove;
            if (TaskAmount <= 0)
            {
                IsCompleted = true;
                TaskAmount = 0;
            }
            Publish("TaskChanged");
        }

        /// <summary>
        /// Sets progress from an absolute count done rather than a delta, e.g. start 10 with 4 done
        /// gives 6 remaining, and more done than the start amount leaves 0. Unlike RemoveTaskAmount
        /// this can clear IsCompleted again, and it publishes and returns true only when the
        /// remaining amount actually changes.
        /// </summary>
        public bool SetNewTaskAmountDone(int taskAmountDone)
        {
            var newTaskAmount = Mathf.Max(0, StartTaskAmount - taskAmountDone);
            if (newTaskAmount != TaskAmount)
            {
                TaskAmount = newTaskAmount;
                if (TaskAmount <= 0)
                {
                    IsCompleted = true;
                    TaskAmount = 0;
                }
                else
                {
                    IsCompleted = false;
                }

                Publish("TaskChanged");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the completed fraction, e.g. start 10 with 4 left gives 1 - 0.4 = 0.6. The ratio
        /// is clamped, so a remaining amount above the start reads as 0. A start of 0 or less
        /// counts as fully done and returns 1.
        /// </summary>
        public float GetProgress()
        {
            if (StartTaskAmount > 0)
                return 1 - Mathf.Clamp01(TaskAmount * 1.0f / StartTaskAmount);
            return 1;
        }

        /// <summary>
        /// Maps a save-file string to a task type; any unrecognised or null string falls back to
        /// RemoveGarbage.
        /// </summary>
        public static WorkQuestTaskType TaskTypeFromString(string taskType)
        {
            switch (taskType)
            {
                case "remove_garbage":
                    return WorkQuestTaskType.RemoveGarbage;
                case "remove_dirt":
                    return WorkQuestTaskType.RemoveDirt;
                case "change_room_surface_item":
                    return WorkQuestTaskType.ChangeRoomSurfaceItem;
                case "place_item":
                    return WorkQuestTaskType.PlaceItem;
                default:
                    return WorkQuestTaskType.RemoveGarbage;
            }
        }

        /// <summary>
        /// Inverse of TaskTypeFromString, producing the strings written to saves; an undefined enum
        /// value is written as remove_garbage.
        /// </summary>
        public static string TaskTypeToString(WorkQuestTaskType taskType)
        {
            switch (taskType)
            {
                case WorkQuestTaskType.RemoveGarbage:
                    return "remove_garbage";
                case WorkQuestTaskType.RemoveDirt:
                    return "remove_dirt";
                case WorkQuestTaskType.ChangeRoomSurfaceItem:
                    return "change_room_surface_item";
                case WorkQuestTaskType.PlaceItem:
                    return "place_item";
                default:
                    return "remove_garbage";
            }
        }

        /// <summary>
        /// Snapshots the current state for saving; the save-model constructor above reads the same
        /// fields back.
        /// </summary>
        public WorkQuestTaskSaveModel GetSaveModel()
        {
            return new WorkQuestTaskSaveModel
            {
                TaskId = TaskId,
                TaskType = TaskType,
                StartAmount = StartTaskAmount,
                RemainingAmount = TaskAmount,
                IsCompleted = IsCompleted,
                RequiredItem = RequiredItem
            };
        }

        public void Subscribe(IModelViewSubscriber subscriber)
        {
            _eventBroadcaster.Subscribe(subscriber);
        }

        public void Unsubscribe(IModelViewSubscriber subscriber)
        {
            _eventBroadcaster.Unsubscribe(subscriber);
        }

        /// <summary>
        /// Events go out with this task passed as the broadcaster.
        /// </summary>
        public void Publish(string type, object body = null, IModelViewEventBroadcaster mainBroadcaster = null)
        {
            _eventBroadcaster.Publish(type, body, this);
        }
    }
}
