using CoreScripts.DataManagement.GameUtilitiesManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GameDataManagement.TemplateSystem;
using JetBrains.Annotations;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement
{
    /// <summary>
    /// This controller handles everything about specific location where player workers (work location))
    /// </summary>
    public class WorkLocationController
    {
        /// <summary>
        /// Localization keys, not display text. GetOwnerLocalizedName resolves them.
        /// </summary>
        private string _ownerNameLocalized;
        private string _ownerSurnameLocalized;

        /// <summary>
        /// Created on the first GetSaveModel call and reused on every later call.
        /// </summary>
        [CanBeNull]
        private WorkLocationSaveModel _saveModel;
        private readonly PlayerWorkController _workController;
        private readonly WorkLocationTemplate _workLocationTemplate;

        /// <summary>
        /// Owner keys are optional. Pass both to restore a saved owner; leave either out to
        /// generate a new one.
        /// </summary>
        public WorkLocationController(WorkLocationTemplate workLocationTemplate, PlayerWorkController workController, string ownerName = null,
            string ownerSurname = null)
        {
            _workController = workController;
            _workLocationTemplate = workLocationTemplate;
            _ownerNameLocalized = ownerName;
            _ownerSurnameLocalized = ownerSurname;

            // If either key is missing, both are regenerated, so a name and a surname from
            // different owners are never mixed.
            if (string.IsNullOrEmpty(_ownerNameLocalized) || string.IsNullOrEmpty(_ownerSurnameLocalized))
            {
                GenerateOwnerName();
            }
        }

        /// <summary>
        /// Returns the same instance on every call, refreshed from the current fields, so callers
        /// share one object.
        /// </summary>
        public WorkLocationSaveModel GetSaveModel()
        {
            if (_saveModel == null)
            {
                _saveModel = new WorkLocationSaveModel();
            }

            // The first template name is the id that gets saved. Names must hold at least one
            // entry.
            _saveModel.LocationTemplateName = _workLocationTemplate.Names[0];
            _saveModel.OwnerNameLocalized = _ownerNameLocalized;
            _saveModel.OwnerSurnameLocalized = _ownerSurnameLocalized;
            return _saveModel;
        }

        public WorkLocationTemplate GetTemplate()
        {
            return _workLocationTemplate;
        }

        /// <summary>
        /// Starts player work quest in this location
        /// </summary>
        public void GoToWorkLocation()
        {
            _workController.GoToWorkLocation(this);
        }

        /// <summary>
        /// Returns localized name of work location owner
        /// </summary>
        /// <returns></returns>
        public string GetOwnerLocalizedName()
        {
            // Both parts go through Localization, so the fields must hold keys, not already
            // translated text.
            return $"{Localization.Get(_ownerNameLocalized)} {Localization.Get(_ownerSurnameLocalized)}";
        }

        private void GenerateOwnerName()
        {
            // A single draw decides the gender, so the name and the surname always come from the
            // same gender set.
            var genMan = Random.value >= 0.5f;
            // The integer Random.Range excludes its upper bound, so the suffix is 1 to 9. For
            // example "name_man_gen_4".
            _ownerNameLocalized = genMan ? $"name_man_gen_{Random.Range(1,10)}" : $"name_woman_gen_{Random.Range(1,10)}";
            // The surname number is drawn separately from the name number, so "name_man_gen_2" may
            // pair with "surname_man_gen_7".
            _ownerSurnameLocalized = genMan ? $"surname_man_gen_{Random.Range(1,10)}" : $"surname_woman_gen_{Random.Range(1,10)}";
        }
    }

    /// <summary>
    /// This class is containing data for save work locations
    /// </summary>
    public class WorkLocationSaveModel
    {
        // SAVE FIELDS
        public string LocationTemplateName;
        public string OwnerNameLocalized;
        public string OwnerSurnameLocalized;

        public WorkLocationSaveModel()
        {
        }

        /// <summary>
        /// Constructs WorkLocationSaveModel from raw dict object which is read from file.
        /// It reads each field from raw file and sets internal fields to appropriate values
        /// </summary>
        /// <param name="rawSaveData"></param>
        public WorkLocationSaveModel(JSONObject rawSaveData)
        {
            // Keys here must match GetSerializedJson exactly. A missing field loads as an empty
            // string instead of failing.
            LocationTemplateName = rawSaveData.GetStringField("location_template_name", string.Empty);
            OwnerNameLocalized = rawSaveData.GetStringField("owner_name_localized", string.Empty);
            OwnerSurnameLocalized = rawSaveData.GetStringField("owner_surname_localized", string.Empty);
        }

        /// <summary>
        /// Generates JSONObject of current WorkLocationSaveModel
        /// </summary>
        /// <returns></returns>
        public JSONObject GetSerializedJson()
        {
            // Field names must stay in step with the loading constructor above.
            JSONObject workLocationSocket = new JSONObject();
            workLocationSocket.AddField("location_template_name", LocationTemplateName);
            workLocationSocket.AddField("owner_name_localized", OwnerNameLocalized);
            workLocationSocket.AddField("owner_surname_localized", OwnerSurnameLocalized);
            return workLocationSocket;
        }
    }
}
