/*
 * Stores one slot's item id and amount and converts them to and from a two-field JSON object.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.InventoryManagement
{
    /// <summary>
    /// A slot's content: {"item_name": Names[0], "amount": n}. A missing object reads as empty.
    /// </summary>
    public class InventorySlotSaveModel
    {
        public readonly string ItemName;
        public readonly int Amount;

        public InventorySlotSaveModel(string itemName, int amount)
        {
            ItemName = itemName;
            Amount = amount;
        }

        public InventorySlotSaveModel(JSONObject data)
        {
            data = data ?? new JSONObject();
            // Without a name the slot reads as "ItemBaseNull", the name of ItemBase.ItemBaseNull.
            ItemName = data.GetStringField("item_name", "ItemBaseNull");
            Amount = data.GetIntField("amount");
        }

        public JSONObject GetSerializedJson()
        {
            var jsonObject = new JSONObject();
            // Writes the same two keys the JSON constructor reads, so a save loads back unchanged.
            jsonObject.AddField("item_name", ItemName);
            jsonObject.AddField("amount", Amount);
            return jsonObject;
        }
    }
}
