/*
 * Holds a plain data copy of a WorkQuestTask that can be written to and read from a JSONObject.
 * GetSerializedJson and the JSON constructor use the same keys. The task type is stored through
 * WorkQuestTask's string mapping, and the item is stored by name and looked up in ItemBasePool on
 * load.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement.WorkQuestModels;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement
{
    public class WorkQuestTaskSaveModel
    {
        public string TaskId;
        public WorkQuestTaskType TaskType;

        public int StartAmount;
        public int RemainingAmount;

        public bool IsCompleted;

        public ItemBase RequiredItem;

        /// <summary>
        /// Used by WorkQuestTask.GetSaveModel, which fills the fields with an object initializer.
        /// </summary>
        public WorkQuestTaskSaveModel() { }

        public WorkQuestTaskSaveModel(JSONObject saveJson)
        {
            TaskId = saveJson.GetStringField("task_id");
            // A missing or unknown type string loads as RemoveGarbage.
            TaskType = WorkQuestTask.TaskTypeFromString(saveJson.GetStringField("task_type"));
            StartAmount = saveJson.GetIntField("start_amount");
            RemainingAmount = saveJson.GetIntField("remaining_amount");
            IsCompleted = saveJson.GetBoolField("is_completed");
            RequiredItem = ItemBasePool.Instance.GetItem(saveJson.GetStringField("required_item"));
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();

            json.AddField("task_id", TaskId);
            json.AddField("task_type", WorkQuestTask.TaskTypeToString(TaskType));
            json.AddField("start_amount", StartAmount);
            json.AddField("remaining_amount", RemainingAmount);
            json.AddField("is_completed", IsCompleted);
            // Only the item's first name is written, and the load constructor passes that same
            // string to ItemBasePool; RequiredItem must be non-null here.
            json.AddField("required_item", RequiredItem.Names[0]);

            return json;
        }
    }
}
