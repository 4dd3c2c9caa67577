/*
 * Holds the inventory's slot save models as a list and converts it to and from JSON, keeping slot
 * order in both directions.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.InventoryManagement
{
    /// <summary>
    /// Every slot of an inventory, empty ones too: {"slots": [slot, ...]}.
    /// </summary>
    public class InventorySaveModel
    {
        public readonly List<InventorySlotSaveModel> Slots;

        public InventorySaveModel(List<InventorySlotSaveModel> slots)
        {
            // The list is kept as passed, not copied, so later changes to it show in this model.
            Slots = slots;
        }

        public InventorySaveModel(JSONObject data)
        {
            Slots = new List<InventorySlotSaveModel>();
            // A null object is replaced by an empty one before the slots are read.
            foreach (var slotData in MyJsonHelper.GetListJsonObjects(data ?? new JSONObject(), "slots"))
            {
                Slots.Add(new InventorySlotSaveModel(slotData));
            }
        }

        public JSONObject GetSerializedJson()
        {
            var slots = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var slot in Slots)
            {
                slots.Add(slot.GetSerializedJson());
            }
            var jsonObject = new JSONObject();
            // Always writes a "slots" array, which is empty when there are no slots.
            jsonObject.AddField("slots", slots);
            return jsonObject;
        }
    }
}
