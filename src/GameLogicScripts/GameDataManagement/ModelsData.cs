using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.TemplateSystem;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement.WorkQuestModels;

namespace GameLogicScripts.GameDataManagement
{
    /// <summary>
    /// The game's template data read from the references at start: the houses of HousesData.json
    /// in file order (the first is the default house), and the "work_locations" and "work_quests"
    /// of WorkQuestsData.json, each keyed by its name.
    /// </summary>
    public class ModelsData
    {
        private static Dictionary<string, RealtyHouseTemplate> _housesData;
        private static Dictionary<string, WorkLocationTemplate> _workLocationsTemplates;
        private static Dictionary<string, WorkQuestTemplate> _questTemplates;

        /// <summary>
        /// Templates name items, and the item pool is built after this object, so the files are
        /// read on first use; a new object (a new start) makes them be read again.
        /// </summary>
        public ModelsData()
        {
            _housesData = null;
        }

        public static Dictionary<string, RealtyHouseTemplate> HousesData
        {
            get
            {
                ReadIfNeeded();
                return _housesData;
            }
        }

        public static Dictionary<string, WorkLocationTemplate> WorkLocationsTemplates
        {
            get
            {
                ReadIfNeeded();
                return _workLocationsTemplates;
            }
        }

        public static Dictionary<string, WorkQuestTemplate> QuestTemplates
        {
            get
            {
                ReadIfNeeded();
                return _questTemplates;
            }
        }

        private static void ReadIfNeeded()
        {
            if (_housesData != null)
            {
                return;
            }

            var references = ReferencesManager.Instance;
            _housesData = new Dictionary<string, RealtyHouseTemplate>();
            foreach (var house in MyJsonHelper.ConvertToDictStringObject(new JSONObject(references.GetReference(ReferencesNames.HousesData))))
            {
                _housesData.Add(house.Key, new RealtyHouseTemplate(house.Key, house.Value));
            }

            var workData = new JSONObject(references.GetReference(ReferencesNames.WorkQuestsData));
            _workLocationsTemplates = new Dictionary<string, WorkLocationTemplate>();
            foreach (var location in MyJsonHelper.ConvertToDictStringObject(workData, "work_locations"))
            {
                _workLocationsTemplates.Add(location.Key, new WorkLocationTemplate(location.Key, location.Value));
            }

            _questTemplates = new Dictionary<string, WorkQuestTemplate>();
            foreach (var quest in MyJsonHelper.ConvertToDictStringObject(workData, "work_quests"))
            {
                _questTemplates.Add(quest.Key, new WorkQuestTemplate(quest.Key, quest.Value));
            }
        }
    }
}
