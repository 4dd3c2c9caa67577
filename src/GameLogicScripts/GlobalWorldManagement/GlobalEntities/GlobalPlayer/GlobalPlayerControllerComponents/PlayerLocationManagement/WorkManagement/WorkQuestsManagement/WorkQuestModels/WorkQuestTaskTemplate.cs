/*
 * Reads one task definition from JSON, falling back to an empty string, a zero count and the
 * "ItemBaseNull" item id when fields are absent. The task type string is parsed by
 * WorkQuestTask.TaskTypeFromString, and the item id is resolved through the shared item pool once,
 * when the template loads.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement.WorkQuestModels
{
    /// <summary>
    /// This class holds work quest task data
    /// </summary>
    public class WorkQuestTaskTemplate
    {
        public WorkQuestTaskTemplate(JSONObject taskJson)
        {
            TaskId = taskJson.GetStringField("task_id", string.Empty);
            TaskType = WorkQuestTask.TaskTypeFromString(taskJson.GetStringField("task_type", string.Empty));
            RequiredItem = ItemBasePool.Instance.GetItem(taskJson.GetStringField("required_item", "ItemBaseNull"));
            // A missing count leaves the task requiring 0.
            RequiredCount = taskJson.GetIntField("required_count", 0);
        }

        public string TaskId { get; private set; }

        public WorkQuestTaskType TaskType { get; private set; }
        
        public ItemBase RequiredItem { get; private set; }
        
        public int RequiredCount { get; private set; }
    }
}
