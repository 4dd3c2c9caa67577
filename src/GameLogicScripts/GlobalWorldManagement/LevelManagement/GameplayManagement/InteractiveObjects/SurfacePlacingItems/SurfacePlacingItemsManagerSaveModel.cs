/*
 * Wraps the list of per-item save models for the manager. The constructor reads each entry of the
 * surface_placing_item_save_models array, and GetSerializedJson writes them back under the same
 * key.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems
{
    public class SurfacePlacingItemsManagerSaveModel
    {
        public readonly BetterList<SurfacePlacingItemPlacedSaveModel> SaveModels =
            new BetterList<SurfacePlacingItemPlacedSaveModel>();

        public SurfacePlacingItemsManagerSaveModel(JSONObject saveData = null)
        {
            SaveModels.Clear();
            // A null object, or one without the key, yields an empty list.
            if (saveData != null && saveData.HasField("surface_placing_item_save_models"))
            {
                List<JSONObject> saveDatas = saveData["surface_placing_item_save_models"].list;
                foreach (JSONObject data in saveDatas)
                {
                    SaveModels.Add(new SurfacePlacingItemPlacedSaveModel(data));
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject result = new JSONObject();

            int count = SaveModels.size;
            // With no items the key is left out, giving an empty object that the constructor reads
            // back as an empty list.
            if (count > 0)
            {
                JSONObject saveItemsJson = new JSONObject(JSONObject.Type.ARRAY);

                for (int i = 0; i < count; i++)
                {
                    saveItemsJson.Add(SaveModels[i].GetSerializedJson());
                }

                result.AddField("surface_placing_item_save_models", saveItemsJson);
            }

            return result;
        }
    }
}
