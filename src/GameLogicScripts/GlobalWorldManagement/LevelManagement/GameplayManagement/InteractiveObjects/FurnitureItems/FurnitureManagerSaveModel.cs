/*
 * Holds the save entries of all placed furniture and converts them to and from one JSON object
 * under a fixed key.
 */
using System.Collections.Generic;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems
{
    public class FurnitureManagerSaveModel
    {
        public readonly BetterList<FurnitureItemPlacedSaveModel> SaveModels = new BetterList<FurnitureItemPlacedSaveModel>();

        public FurnitureManagerSaveModel(JSONObject saveData = null)
        {
            SaveModels.Clear();
            // Null data or a missing key gives an empty list.
            if (saveData != null && saveData.HasField("furniture_item_save_models"))
            {
                List<JSONObject> list = saveData["furniture_item_save_models"].list;
                foreach (JSONObject jsonObject in list)
                {
                    SaveModels.Add(new FurnitureItemPlacedSaveModel(jsonObject));
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            var jsonObject = new JSONObject();
            int count = SaveModels.size;
            // The key is left out when the list is empty, which the constructor reads back as an
            // empty list.
            if (count > 0)
            {
                var models = new JSONObject(JSONObject.Type.ARRAY);
                for (int i = 0; i < count; i++)
                {
                    models.Add(SaveModels[i].GetSerializedJson());
                }
                jsonObject.AddField("furniture_item_save_models", models);
            }

            return jsonObject;
        }
    }
}
