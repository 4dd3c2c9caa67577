/*
 * Holds a work quest's save data: its quest id and one room save model per room, stored under
 * "work_quest_rooms" as an object keyed by room id. The JSON constructor and GetSerializedJson use
 * the same keys and nesting, so written data can be read back through the same model.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement
{
    /// <summary>
    /// This class is responsible for saving/loading work quest data
    /// </summary>
    public class WorkQuestSaveModel
    {
        // SAVE FIELDS
        public string WorkQuestId;
        /// <summary>
        /// WorkQuest clears and refills this on each save; the list order sets the order in which
        /// room keys are written.
        /// </summary>
        public List<WorkQuestRoomSaveModel> RoomSaveModels = new List<WorkQuestRoomSaveModel>(); 
        
        /// <summary>
        /// Constructs WorkQuestSaveModel from raw save json
        /// </summary>
        /// <param name="saveJson"></param>
        public WorkQuestSaveModel(JSONObject saveJson)
        {
            // A missing id loads as an empty string.
            WorkQuestId = saveJson.GetStringField("work_quest_id", string.Empty);
            
            var workQuestRoomsJson = MyJsonHelper.ConvertToDictStringObject(saveJson["work_quest_rooms"]);

            foreach (var roomKeyValue in workQuestRoomsJson)
            {
                var workRoomQuestSaveModel = new WorkQuestRoomSaveModel(roomKeyValue.Key, roomKeyValue.Value);
                RoomSaveModels.Add(workRoomQuestSaveModel);   
            }
        }

        /// <summary>
        /// Empty model that WorkQuest fills before serializing.
        /// </summary>
        public WorkQuestSaveModel()
        {
        }

        /// <summary>
        /// Generates valid JSONObject from this SaveModel
        /// </summary>
        /// <returns></returns>
        public JSONObject GetSerializedJson()
        {
            var jsonObject = new JSONObject();
            jsonObject.AddField("work_quest_id", WorkQuestId);
            var workQuestRoomsJson = new JSONObject();
            foreach (var workQuestRoomSaveModel in RoomSaveModels)
            {
                // Each room's id becomes its key, so on load RoomId is recovered from the key
                // rather than from a field.
                workQuestRoomsJson.AddField(workQuestRoomSaveModel.RoomId, workQuestRoomSaveModel.GetSerializedJson());
            }

            jsonObject.AddField("work_quest_rooms", workQuestRoomsJson);

            return jsonObject;
        }
    }
}
