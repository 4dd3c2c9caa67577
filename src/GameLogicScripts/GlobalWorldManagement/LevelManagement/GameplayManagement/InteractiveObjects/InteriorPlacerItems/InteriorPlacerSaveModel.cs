/*
 * Stores one placer's saved state (its unique id, placed item name and work flag) and maps each
 * value to its own JSON field.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.InteriorPlacerItems
{
    public class InteriorPlacerSaveModel
    {
        public string PlacerUniqueId;
        public string PlacedItemName;
        public bool PlacedItemForWork;

        /// <summary>
        /// With no data, the fields stay null and false. Missing JSON fields default to an empty
        /// string and false.
        /// </summary>
        public InteriorPlacerSaveModel(JSONObject saveData = null)
        {
            if (saveData != null)
            {
                PlacerUniqueId = MyJsonHelper.GetStringField(saveData, "placer_unique_id", string.Empty);
                PlacedItemName = MyJsonHelper.GetStringField(saveData, "placed_item_name", string.Empty);
                PlacedItemForWork = MyJsonHelper.GetBoolField(saveData, "placed_item_for_work", false);
            }
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("placer_unique_id", PlacerUniqueId);
            json.AddField("placed_item_name", PlacedItemName);
            json.AddField("placed_item_for_work", PlacedItemForWork);
            
            return json;
        }
    }
}
