/*
 * Runs one work quest as a set of per-room controllers, built either fresh from a quest template
 * or from a save model matched back to that template. Progress across rooms is combined into a
 * weighted total, and that total sets the reward: nothing below 70% and a cubic curve from 60% to
 * 100% of the template's full price above it. The quest also answers whether an item is wanted by
 * any open task, ends every room's event subscription on ManualDestroy, and rebuilds its save
 * model on each serialization.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GameDataManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement.WorkQuestModels;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement
{
    /// <summary>
    /// This controller represents work quest which is loaded from save and has work quest rooms.
    /// It is responsible as result: it provides ways to track whether the player is making progress in work (removed dirt, done work for each room
    /// or not). This controller also calculates total progress which is needed for calculating reward player will receive after
    /// finishing main quest which is most difficult.
    /// </summary>
    public class WorkQuest
    {
        /// <summary>
        /// Item names that count as wanted on the job even when no task asks for them.
        /// </summary>
        private static readonly string[] _freeItemOnWork = new string[] { "putty_bucket" };

        /// <summary>
        /// Kept from loading so saving refills the same instance; null when the quest was built
        /// from a template.
        /// </summary>
        private WorkQuestSaveModel _saveModel;
        private readonly List<WorkQuestRoomController> _rooms = new List<WorkQuestRoomController>();
        
        public WorkQuest(WorkQuestSaveModel saveModel)
        {
            _saveModel = saveModel;
            QuestId = saveModel.WorkQuestId;
            // The template is looked up by the saved quest id, so room names and the reward price
            // come from current template data, not from the save.
            QuestTemplate = ModelsData.QuestTemplates[QuestId];
            // Rooms follow the save's order; a saved room with no template room of the same RoomId
            // gets no controller, and a template room missing from the save is not added.
            foreach (var roomSaveModel in saveModel.RoomSaveModels)
            {
                foreach (var tempRoomTemplate in QuestTemplate.RoomTemplates)
                {
                    if (tempRoomTemplate.RoomId == roomSaveModel.RoomId)
                    {
                        _rooms.Add(new WorkQuestRoomController(tempRoomTemplate, roomSaveModel));
                        // Stops at the first template room with this RoomId, so each saved room
                        // yields at most one controller.
                        break;
                    }
                }
            }
        }

        public WorkQuest(WorkQuestTemplate workQuestTemplate)
        {
            QuestTemplate = workQuestTemplate;
            QuestId = workQuestTemplate.QuestId;
            // A fresh quest gets one controller per template room, each with tasks built from the
            // template.
            foreach (var workQuestRoomTemplate in workQuestTemplate.RoomTemplates)
            {
                var roomController = new WorkQuestRoomController(workQuestRoomTemplate);
                _rooms.Add(roomController);
            }
        }
        
        public string QuestId { get; private set; }

        public WorkQuestTemplate QuestTemplate { get; private set; }

        /// <summary>
        /// Linear search by room id; returns null when no room of this quest has that id.
        /// </summary>
        public WorkQuestRoomController GetQuestRoomController(string roomId)
        {
            foreach (var roomController in _rooms)
            {
                if (roomController.GetParentRoomId() == roomId)
                {
                    return roomController;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see the same rooms this quest uses.
        /// </summary>
        public List<WorkQuestRoomController> GetAllQuestRoomControllers()
        {
            return _rooms;
        }

        /// <summary>
        /// Weighted mean of room progress, each room weighted by the sum of its tasks' starting
        /// amounts; rooms without tasks are left out. Example: room A with weight 6 at 0.5 and room
        /// B with weight 2 at 1.0 give 0.5*6/8 + 1.0*2/8 = 0.625. When every weight is zero the
        /// result stays 0.
        /// </summary>
        public float GetTotalProgress()
        {
            var currentProgress = 0f;
            var allTasksWeight = 0f;
            foreach (var roomController in _rooms)
            {
                if (roomController.HasTasks())
                {
                    allTasksWeight += roomController.GetAllTasksWeight();
                }
            }

            if (allTasksWeight > 0)
            {
                foreach (var roomController in _rooms)
                {
                    if (roomController.HasTasks())
                    {
                        currentProgress += roomController.GetProgress() * (roomController.GetAllTasksWeight() / allTasksWeight);
                    }
                }
            }

            return currentProgress;
        }

        /// <summary>
        /// Below 0.7 total progress the reward is 0. From 0.7 to 1.0 progress is mapped to t in
        /// 0..1 and cubed, and the payout runs from 60% to 100% of FullRewardPrice, floored.
        /// Example with price 1000: progress 0.85 gives t = 0.5^3 = 0.125, so 1000 * 0.65 = 650;
        /// progress 0.7 gives 600 and 1.0 gives 1000.
        /// </summary>
        public int GetCurrentRewardPrice()
        {
            var totalProgress = GetTotalProgress();
            if (totalProgress >= 0.7f)
            {
                var t = Mathf.Pow(Mathf.Clamp01((totalProgress - 0.7f) / 0.3f), 3f);
                var price = QuestTemplate.FullRewardPrice;
                return Mathf.FloorToInt(price * (0.6f + 0.4f * t));
            }

            return 0;
        }

        /// <summary>
        /// True when some incomplete place-item or surface-change task in any room requires this
        /// item, or when the item's names include one of the free work items; completed tasks and
        /// other task types never match.
        /// </summary>
        public bool IsItemForAnyTask(ItemBase item)
        {
            foreach (var roomController in _rooms)
            {
                var tasks = roomController.GetTasks();
                foreach (var task in tasks)
                {
                    if (!task.IsCompleted)
                    {
                        if (task.TaskType == WorkQuestTaskType.PlaceItem ||
                            task.TaskType == WorkQuestTaskType.ChangeRoomSurfaceItem)
                        {
                            if (task.RequiredItem.Equals(item))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < _freeItemOnWork.Length; i++)
            {
                if (item.Names.Contains(_freeItemOnWork[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Destroys current work quest with all controllers.
        /// Used when player left work location or we need to destroy work quest
        /// </summary>
        public void ManualDestroy()
        {
            // Each room clears its tasks and unsubscribes from events; the room list itself is
            // kept.
            foreach (var workRoomController in _rooms)
            {
                workRoomController.ManualDestroy();
            }
        }

        public string GetSerializedJson()
        {
            // The save JSON is rebuilt from the current room state on every call.
            return GetSaveModel().GetSerializedJson().ToString(false);
        }

        private WorkQuestSaveModel GetSaveModel()
        {
            if (_saveModel == null)
            {
                _saveModel = new WorkQuestSaveModel();
            }

            _saveModel.WorkQuestId = QuestId;
            // Room models are cleared and recreated from the controllers, so entries left from the
            // loaded save never linger.
            _saveModel.RoomSaveModels.Clear();
            foreach (var roomController in _rooms)
            {
                _saveModel.RoomSaveModels.Add(roomController.GetSaveModel());
            }

            return _saveModel;
        }
    }
}
