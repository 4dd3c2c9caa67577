/*
 * Tracks the tasks of one room in a work quest and updates them from house events. Each instance
 * subscribes to the house events topic when constructed and stays subscribed until ManualDestroy,
 * so every room controller sees every house event and filters by its own room id. Garbage, dirt
 * and surface events reduce the first open matching task by one, while item placement and removal
 * events recount placed items through the level's item managers. After a change a
 * "RoomTaskChanged" message goes out on the same topic, which no branch here handles. Starting
 * amounts for garbage and dirt tasks come from the live room through UpdateStateFromRoom.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement.WorkQuestModels;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement
{
    /// <summary>
    /// This controller is used when player quests into work location.
    /// When he enterd work location, for each room in that location is created this controller. This controller
    /// tracks player progress and work that has done (removed dirt, done areas in the room, placed objects in the room)
    /// Then the information from this controller is used for determination whether the player has completed quest or is making progress in it
    /// </summary>
    public class WorkQuestRoomController : ISubscriber
    {
        /// <summary>
        /// Compared against the parent room id carried by each house event to decide whether the
        /// event belongs to this room.
        /// </summary>
        private readonly string _roomId;
        private readonly string _roomName;
        private readonly List<WorkQuestTask> _roomTasks = new List<WorkQuestTask>();

        /// <summary>
        /// Constructs WorkQuestController and initializes all needed variables from save model
        /// </summary>
        /// <param name="saveModel"></param>
        public WorkQuestRoomController(WorkQuestRoomTemplate roomTemplate, WorkQuestRoomSaveModel saveModel)
        {
            // The room id comes from the save, while the template only supplies the display name;
            // a null template falls back to a default name key.
            _roomId = saveModel.RoomId;
            if (roomTemplate != null)
            {
                _roomName = roomTemplate.RoomTemplate.LocalizedRoomName;
            }
            else
            {
                _roomName = "room_default_name";
            }

            // Tasks are rebuilt from saved task state, not from the template, so changes to the
            // template's tasks do not reach a loaded quest.
            foreach (var taskSaveModel in saveModel.RoomTaskSaveModels)
            {
                var task = new WorkQuestTask(taskSaveModel);
                _roomTasks.Add(task);
            }

            // Because subscribing happens here, every constructed controller needs ManualDestroy
            // later or it keeps receiving house events.
            SubscribeToTopics();
        }

        /// <summary>
        /// Fresh room built from the template alone: one task per task template, in template order.
        /// </summary>
        public WorkQuestRoomController(WorkQuestRoomTemplate roomTemplate)
        {
            _roomId = roomTemplate.RoomId;
            _roomName = roomTemplate.RoomTemplate.LocalizedRoomName;
            foreach (var roomTaskTemplate in roomTemplate.RoomTasks)
            {
                var task = new WorkQuestTask(roomTaskTemplate);
                _roomTasks.Add(task);
            }
            
            SubscribeToTopics();
        }

        /// <summary>
        /// Transforms controller data into save model
        /// </summary>
        /// <returns></returns>
        public WorkQuestRoomSaveModel GetSaveModel()
        {
            // A new save model is made on each call, holding the current state of every task.
            var saveModel = new WorkQuestRoomSaveModel();
            saveModel.RoomId = _roomId;
            foreach (var task in _roomTasks)
            {
                saveModel.RoomTaskSaveModels.Add(task.GetSaveModel());
            }

            return saveModel;
        }

        public string GetParentRoomId()
        {
            return _roomId;
        }

        public string GetParentRoomName()
        {
            return _roomName;
        }

        public bool HasTasks()
        {
            return _roomTasks.Count > 0;
        }

        public List<WorkQuestTask> GetTasks()
        {
            return _roomTasks;
        }

        /// <summary>
        /// Plain mean of task progress, each task counting equally whatever its amount; tasks at
        /// 1.0 and 0.0 give 0.5. A room with no tasks reports 1, though WorkQuest leaves such rooms
        /// out of its total.
        /// </summary>
        public float GetProgress()
        {
            if (HasTasks())
            {
                var progress = 0f;
                foreach (var workQuestTask in _roomTasks)
                {
                    progress += workQuestTask.GetProgress();
                }
                
                return progress / _roomTasks.Count;
            }

            return 1f;
        }

        /// <summary>
        /// Sums each task's StartTaskAmount; WorkQuest uses this as the room's weight in total
        /// progress, so tasks with a zero start amount add no weight.
        /// </summary>
        public int GetAllTasksWeight()
        {
            var weight = 0;
            foreach (var task in _roomTasks)
            {
                weight += task.StartTaskAmount;
            }

            return weight;
        }

        /// <summary>
        /// Returns the first task of the given type, or null when there is none.
        /// </summary>
        public WorkQuestTask GetTaskByType(WorkQuestTaskType taskType)
        {
            foreach (var task in _roomTasks)
            {
                if (task.TaskType == taskType)
                {
                    return task;
                }
            }

            return null;
        }

        /// <summary>
        /// This method initialized this controller tasks data according to room controller
        /// Example: check what rooms is have to checking amount of garbage and dirt that exists in this room
        /// </summary>
        /// <param name="roomController"></param>
        public void UpdateStateFromRoom(RoomController roomController)
        {
            // Only garbage and dirt tasks are read from the live room; other task types keep their
            // current amounts.
            foreach (var roomTask in _roomTasks)
            {
                if (roomTask.TaskType == WorkQuestTaskType.RemoveGarbage)
                {
                    roomTask.TaskAmount = roomController.GetGarbageCountInThisRoom();
                    // The baseline is taken only for new tasks, so a loaded task keeps its saved
                    // starting amount and its progress is not reset to the current count.
                    if (roomTask.NewTask)
                    {
                        roomTask.StartTaskAmount = roomTask.TaskAmount;
                    }
                }
                else if (roomTask.TaskType == WorkQuestTaskType.RemoveDirt)
                {
                    roomTask.TaskAmount = roomController.GetDirtySpotsCountInThisRoom();
                    if (roomTask.NewTask)
                    {
                        roomTask.StartTaskAmount = roomTask.TaskAmount;
                    }
                }
            }
        }

        /// <summary>
        /// Method for handling various events, because this controller CONSTANTLY subscribe to event bus
        /// </summary>
        /// <param name="baseMessage"></param>
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            // Messages on any other topic are ignored.
            if (baseMessage.MessageType == Topic.HouseEvents)
            {
                if (baseMessage.MessageName == "DestroyGarbage")
                {
                    var garbage = (GarbageInteractive) baseMessage.CustomData;
                    // Every room controller gets this event; the room id check makes only the
                    // garbage's own room react.
                    if (_roomId == garbage.GetParentRoomId())
                    {
                        // Only the first open garbage task is reduced, by one per destroyed
                        // garbage object.
                        foreach (var roomTask in _roomTasks)
                        {
                            if (!roomTask.IsCompleted && roomTask.TaskType == WorkQuestTaskType.RemoveGarbage)
                            {
                                roomTask.RemoveTaskAmount(1);
                                EventBus.Instance.Publish(Topic.HouseEvents,
                                        new BaseEventBusMessage(Topic.HouseEvents, "RoomTaskChanged", null));
                                break;
                            }
                        }
                    }
                }
                else if (baseMessage.MessageName == "DestroyDirtySpot")
                {
                    var dirtySpot = (DirtySpotInteractive) baseMessage.CustomData;
                    if (_roomId == dirtySpot.GetParentRoomId())
                    {
                        foreach (var roomTask in _roomTasks)
                        {
                            if (!roomTask.IsCompleted && roomTask.TaskType == WorkQuestTaskType.RemoveDirt)
                            {
                                roomTask.RemoveTaskAmount(1);
                                EventBus.Instance.Publish(Topic.HouseEvents,
                                        new BaseEventBusMessage(Topic.HouseEvents, "RoomTaskChanged", null));
                                break;
                            }
                        }
                    }
                }
                else if (baseMessage.MessageName == "SurfaceChanged")
                {
                    // The surface must belong to this room and its applied item must equal the
                    // task's required item; otherwise no task changes.
                    var surfaceController = (InteractiveSurface) baseMessage.CustomData; 

                    if (_roomId == surfaceController.ParentRoom.UniqueId)
                    {
                        foreach (var roomTask in _roomTasks)
                        {
                            if (!roomTask.IsCompleted && roomTask.TaskType == WorkQuestTaskType.ChangeRoomSurfaceItem)
                            {
                                if (roomTask.RequiredItem.Equals(surfaceController.AppliedItem))
                                {
                                    roomTask.RemoveTaskAmount(1);
                                    EventBus.Instance.Publish(Topic.HouseEvents,
                                        new BaseEventBusMessage(Topic.HouseEvents, "RoomTaskChanged", null));
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (baseMessage.MessageName == "ItemPlacedInRoom" || baseMessage.MessageName == "ItemRemoved")
                {
                    // For these two events the payload is the room id string itself.
                    if (_roomId == (string) baseMessage.CustomData)
                    {
                        foreach (var roomTask in _roomTasks)
                        {
                            // Unlike the other branches there is no IsCompleted check here, so
                            // completed place-item tasks are recounted as well.
                            if (roomTask.TaskType == WorkQuestTaskType.PlaceItem)
                            {
                                var playedItemCount = 0;
                                // The placed count comes from whichever item manager matches the
                                // required item's controller type; a type not listed here leaves
                                // the count at 0.
                                if (roomTask.RequiredItem.BaseProperties.ItemControllerType == "furniture_item_controller")
                                {
                                    playedItemCount = LevelManager.Instance.GameplayManager.FurnitureItemsManager.GetPlacedItemCountInRoom(roomTask.RequiredItem, _roomId);
                                }
                                else if (roomTask.RequiredItem.BaseProperties.ItemControllerType == "wall_furniture_item_controller")
                                {
                                    playedItemCount = LevelManager.Instance.GameplayManager.WallFurnitureItemsManager.GetPlacedItemCountInRoom(roomTask.RequiredItem, _roomId);
                                }
                                else if (roomTask.RequiredItem.BaseProperties.ItemControllerType == "interior_placer_item_controller")
                                {
                                    playedItemCount = LevelManager.Instance.GameplayManager.InteriorPlacerItemsManager.GetPlacedItemCountInRoom(roomTask.RequiredItem, _roomId);
                                }
                                else if (roomTask.RequiredItem.BaseProperties.ItemControllerType == "surface_placing_item_controller")
                                {
                                    playedItemCount = LevelManager.Instance.GameplayManager.SurfacePlacingItemsManager.GetPlacedItemCountInRoom(roomTask.RequiredItem, _roomId);
                                }
                                else if (roomTask.RequiredItem.BaseProperties.ItemControllerType == "ceiling_item_controller")
                                {
                                    playedItemCount = LevelManager.Instance.GameplayManager.CeilingItemsManager.GetPlacedItemCountInRoom(roomTask.RequiredItem, _roomId);
                                }
                                
                                // A change message goes out only when SetNewTaskAmountDone returns
                                // true.
                                if (roomTask.SetNewTaskAmountDone(playedItemCount))
                                {
                                    EventBus.Instance.Publish(Topic.HouseEvents,
                                        new BaseEventBusMessage(Topic.HouseEvents, "RoomTaskChanged", null));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Destroys current work quest with all controllers.
        /// Used when player left work location or we need to destroy work quest
        /// </summary>
        public void ManualDestroy()
        {
            // After clearing, HasTasks is false and GetProgress returns 1.
            _roomTasks.Clear();
            UnsubscribeFromTopics();
        }

        private void SubscribeToTopics()
        {
            // Registers this instance for all house events, whichever room they concern.
            EventBus.Instance.Subscribe(Topic.HouseEvents, this);
        }

        private void UnsubscribeFromTopics()
        {
            EventBus.Instance.Unsubscribe(Topic.HouseEvents, this);
        }
    }
}
