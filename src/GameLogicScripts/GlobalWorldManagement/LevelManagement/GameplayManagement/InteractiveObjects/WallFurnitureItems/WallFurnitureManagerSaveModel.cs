/*
 * Holds every placed item's save record and converts the set to and from JSON. Records are stored
 * as an array under one field, and the field is left out entirely when there are no records.
 * Reading treats a null object or a missing field as an empty list, so an empty save reads back
 * empty.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WallFurnitureItems
{
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
    using GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

    public class WallFurnitureManagerSaveModel
    {
        private const string SAVE_MODELS_FIELD = "wall_furniture_item_save_models";

        public readonly BetterList<WallFurniturePlacedSaveModel> SaveModels = new BetterList<WallFurniturePlacedSaveModel>();

        /// <summary>
        /// Null data or data without the list field leaves SaveModels empty, which is how
        /// GetSaveModel builds a fresh model.
        /// </summary>
        public WallFurnitureManagerSaveModel(JSONObject saveData = null) {
            SaveModels.Clear();

            if (saveData != null && saveData.HasField(SAVE_MODELS_FIELD))
            {
                var serializedModelsList = saveData[SAVE_MODELS_FIELD].list;

                foreach (var serializedModel in serializedModelsList)
                {
                    SaveModels.Add(new WallFurniturePlacedSaveModel(serializedModel));
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject data = new JSONObject();

            int serializedModelsCount = SaveModels.size;

            // Skipping the field for an empty list matches the constructor's HasField check on
            // load.
            if (serializedModelsCount > 0)
            {
                JSONObject serializedModelsList = new JSONObject(JSONObject.Type.ARRAY);
                for (int i = 0; i < serializedModelsCount; i++)
                {
                    serializedModelsList.Add(SaveModels[i].GetSerializedJson());
                }

                data.AddField(SAVE_MODELS_FIELD, serializedModelsList);
            }

            return data;
        }
    }
}
