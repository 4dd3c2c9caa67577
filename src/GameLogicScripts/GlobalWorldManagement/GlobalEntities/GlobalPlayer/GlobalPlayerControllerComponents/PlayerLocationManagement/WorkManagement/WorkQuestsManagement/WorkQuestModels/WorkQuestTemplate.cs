/*
 * Builds a work quest definition from template JSON: localized name and description keys, the full
 * reward price, and one room template per entry of "room_templates", keyed by room id. Missing
 * text fields default to empty strings and a missing price to 0.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement.WorkQuestModels
{
    /// <summary>
    /// This class holds quest data from template json
    /// </summary>
    public class WorkQuestTemplate
    {
        public WorkQuestTemplate(string questId, JSONObject questTemplateJson)
        {
            QuestId = questId;
            LocalizedName = questTemplateJson.GetStringField("localized_name", string.Empty);
            LocalizedDescription = questTemplateJson.GetStringField("localized_description", string.Empty);
            // With the default 0, WorkQuest.GetCurrentRewardPrice returns 0 at any progress.
            FullRewardPrice = questTemplateJson.GetIntField("full_reward_price", 0);
            var questRoomTemplatesJson = MyJsonHelper.ConvertToDictStringObject(questTemplateJson, "room_templates");
            foreach (var keyValuePair in questRoomTemplatesJson)
            {
                var questRoomTemplate = new WorkQuestRoomTemplate(keyValuePair.Key, keyValuePair.Value);
                RoomTemplates.Add(questRoomTemplate);
            }
        }
        
        public string QuestId { get; private set; }

        public string LocalizedName { get; private set; }
        
        public string LocalizedDescription { get; private set; }
        
        public int FullRewardPrice { get; private set; }

        /// <summary>
        /// Filled in the enumeration order of the parsed "room_templates" object; WorkQuest matches
        /// rooms to templates by RoomId, not by position.
        /// </summary>
        public List<WorkQuestRoomTemplate> RoomTemplates = new List<WorkQuestRoomTemplate>();
    }
}
