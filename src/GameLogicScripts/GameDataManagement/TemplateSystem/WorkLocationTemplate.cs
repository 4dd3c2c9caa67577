using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GameDataManagement.TemplateSystem
{
    /// <summary>
    /// A place that offers a job: the game location it is in, the quest done there and its weight
    /// when the job offers are drawn.
    /// </summary>
    public class WorkLocationTemplate
    {
        /// <summary>
        /// Names[0] is the work location's id, the key saves use.
        /// </summary>
        public readonly List<string> Names;
        public readonly string LocalizedName;
        public readonly string LocalizedDescription;
        public readonly float RollChance;
        /// <summary>
        /// A key of ModelsData.QuestTemplates.
        /// </summary>
        public readonly string WorkQuest;
        /// <summary>
        /// A location of GameLocationsData.json.
        /// </summary>
        public readonly string GameLocationName;

        public WorkLocationTemplate(string name, JSONObject locationJson)
        {
            Names = new List<string> { name };
            LocalizedName = locationJson.GetStringField("localized_name");
            LocalizedDescription = locationJson.GetStringField("localized_description");
            RollChance = locationJson.GetFloatField("roll_chance", 1f);
            WorkQuest = locationJson.GetStringField("work_quest");
            GameLocationName = locationJson.GetStringField("game_location");
        }
    }
}
