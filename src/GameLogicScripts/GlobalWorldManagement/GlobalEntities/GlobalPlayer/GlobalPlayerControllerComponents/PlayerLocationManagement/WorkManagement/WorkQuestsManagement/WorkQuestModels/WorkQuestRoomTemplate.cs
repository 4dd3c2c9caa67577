/*
 * Parses one room of a work quest template: its id from the key under which the room was stored, a
 * task template for every entry of "room_tasks", and a house room template from the
 * "room_template" object. Only the values of the task entries are read; their keys are ignored.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GameDataManagement.TemplateSystem;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement.WorkQuestModels
{
    /// <summary>
    /// This class holds room data from template json
    /// </summary>
    public class WorkQuestRoomTemplate
    {
        public WorkQuestRoomTemplate(string roomId, JSONObject roomJson)
        {
            RoomId = roomId;
            
            var roomTasksJson = MyJsonHelper.ConvertToDictStringObject(roomJson, "room_tasks");
            foreach (var keyValuePair in roomTasksJson)
            {
                var questRoomTask = new WorkQuestTaskTemplate(keyValuePair.Value);
                RoomTasks.Add(questRoomTask);
            }

            // The room's layout data is built under the same room id as the quest room.
            RoomTemplate = new HouseRoomTemplate(roomId, roomJson["room_template"]);
        }
        
        public HouseRoomTemplate RoomTemplate { get; private set; }
        
        public string RoomId { get; private set; }
        
        public List<WorkQuestTaskTemplate> RoomTasks = new List<WorkQuestTaskTemplate>();
    }
}
