using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement
{
    /// <summary>
    /// This model is responsible for room work quest save/load
    /// Each work quest has its rooms and each rooms has their own tasks
    /// </summary>
    public class WorkQuestRoomSaveModel
    {
        // SAVE FIELDS
        public string RoomId;
        /// <summary>
        /// Tasks are keyed by TaskId when saved. Task ids should be unique within a room.
        /// </summary>
        public List<WorkQuestTaskSaveModel> RoomTaskSaveModels = new List<WorkQuestTaskSaveModel>();
        
        public WorkQuestRoomSaveModel()
        {
        }
        
        //LOAD CONSTRUCTOR
        public WorkQuestRoomSaveModel(string roomId, JSONObject roomDataJson)
        {
            // The room id is the key that the parent JSON stored this room under.
            RoomId = roomId;
            
            // Every child of the room JSON is read as a task.
            var roomTasksJson = MyJsonHelper.ConvertToDictStringObject(roomDataJson);

            foreach (var roomTaskKeyValue in roomTasksJson)
            {
                var roomTaskSaveModel = new WorkQuestTaskSaveModel(roomTaskKeyValue.Value);
                RoomTaskSaveModels.Add(roomTaskSaveModel);
            }
        }

        /// <summary>
        /// Generates JSONObject from this SaveModel
        /// </summary>
        /// <returns></returns>
        public JSONObject GetSerializedJson()
        {
            var roomTasksSocket = new JSONObject();
            foreach (var roomTaskSaveModel in RoomTaskSaveModels)
            {
                // Keys must be task ids for the loading constructor to read them back.
                roomTasksSocket.AddField(roomTaskSaveModel.TaskId, roomTaskSaveModel.GetSerializedJson());
            }

            return roomTasksSocket;
        }
    }
}
