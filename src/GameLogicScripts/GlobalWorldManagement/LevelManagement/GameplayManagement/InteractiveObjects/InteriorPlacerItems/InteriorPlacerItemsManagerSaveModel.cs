/*
 * Holds the list of per-placer save models and converts it to and from JSON under the
 * "interior_placer_item_save_models" array field.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.InteriorPlacerItems
{
    public class InteriorPlacerItemsManagerSaveModel
    {
        /// <summary>
        /// Readonly, so the same list instance is reused; the manager clears and refills it on each
        /// save.
        /// </summary>
        public readonly BetterList<InteriorPlacerSaveModel> SaveModels = new BetterList<InteriorPlacerSaveModel>();
        
        public InteriorPlacerItemsManagerSaveModel(JSONObject saveData= null)
        {
            SaveModels.Clear();
            // A null object, or one without the field, yields an empty list.
            if (saveData != null && saveData.HasField("interior_placer_item_save_models"))
            {
                var list = saveData["interior_placer_item_save_models"].list;
                foreach (var unit in list)
                {
                    SaveModels.Add(new InteriorPlacerSaveModel(unit));
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            var jsonObject = new JSONObject();
            var modelsCount = SaveModels.size;

            // An empty list writes no field at all. Reading that object back gives an empty list
            // again.
            if (modelsCount > 0)
            {
                var jsonObjectArray = new JSONObject(JSONObject.Type.ARRAY);
                for (int i = 0; i < modelsCount; i++)
                {
                    jsonObjectArray.Add(SaveModels[i].GetSerializedJson());
                }                
                
                jsonObject.AddField("interior_placer_item_save_models", jsonObjectArray);
            }
            
            return jsonObject;
        }
    }
}
