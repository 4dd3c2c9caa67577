/*
 * Holds the saved state of every ceiling item on a location and converts it to and from a JSON
 * object whose only field is the ceiling_item_save_models array.
 */
using System.Collections.Generic;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CeilingItems
{
    public class CeilingItemsManagerSaveModel
    {
        public readonly BetterList<CeilingItemPlacedSaveModel> SaveModels = new BetterList<CeilingItemPlacedSaveModel>();

        public CeilingItemsManagerSaveModel(JSONObject saveData = null)
        {
            SaveModels.Clear();

            // A null object or a missing field leaves the list empty.
            if (saveData != null && saveData.HasField("ceiling_item_save_models"))
            {
                List<JSONObject> list = saveData["ceiling_item_save_models"].list;
                foreach (JSONObject jsonObject in list)
                {
                    SaveModels.Add(new CeilingItemPlacedSaveModel(jsonObject));
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();
            int length = SaveModels.size;

            // An empty list writes no field at all, which the constructor reads back as an empty
            // list.
            if (length > 0)
            {
                JSONObject array = new JSONObject(JSONObject.Type.ARRAY);
                for (int i = 0; i < length; i++)
                {
                    array.Add(SaveModels[i].GetSerializedJson());
                }

                jsonObject.AddField("ceiling_item_save_models", array);
            }

            return jsonObject;
        }
    }
}
