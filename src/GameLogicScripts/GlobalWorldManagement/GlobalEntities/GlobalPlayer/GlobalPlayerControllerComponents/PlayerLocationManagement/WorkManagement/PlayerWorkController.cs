/*
 * Offers the player a set of work locations that is regenerated every 240 minutes of real UTC
 * time, and tracks the job the player is currently on, saving both under "work_controller".
 * Generation draws templates by their RollChance weight until a random reward budget is spent, and
 * it records the generation time; ManualUpdate compares the clock to that time on each tick.
 * Restoring brings back the current job and, while the cooldown has not expired, the saved offers;
 * otherwise it generates new ones.
 */
using System;
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using GameLogicScripts.GameDataManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement.WorkQuestModels;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement
{
    public class PlayerWorkController : ISavingCommonGameComponent
    {
        private readonly PlayerCurrentLocationManager _locationManager;

        private readonly List<WorkLocationController> _availableWorkLocations = new List<WorkLocationController>();

        private WorkLocationController _currentWorkLocation;
        /// <summary>
        /// UTC time of the last generation; the cooldown counts from it, and because it is saved
        /// this carries across sessions.
        /// </summary>
        private DateTime _spawnTime;
        /// <summary>
        /// Seconds until the next generation, refreshed by ManualUpdate, restoring and generation.
        /// </summary>
        private double _leftSecondsToSpawn;

        /// <summary>
        /// 240 minutes, that is 14400 seconds.
        /// </summary>
        private const double WorkCooldownSeconds = 240 * 60;

        private PlayerWorkSaveModel _saveModel;

        private bool _isDirty;

        public PlayerWorkController(PlayerCurrentLocationManager locationManager)
        {
            _locationManager = locationManager;
            SaveLoadManager.Instance.CommonComponentSaver.AddComponentToSaveList(this);
        }

        public void InitializeDefaults()
        {
            _currentWorkLocation = null;

            GenerateNewWorkLocations();
        }

        public void RestoreFromSaveData()
        {
            if (!TryRestoreFromModel())
            {
                InitializeDefaults();
            }
        }

        public void ManualUpdate(float deltaTime)
        {
            // Uses wall-clock time rather than deltaTime, so time spent outside the game also
            // counts; for example, 14000 s since generation leaves 400 s.
            _leftSecondsToSpawn = WorkCooldownSeconds - DateTime.UtcNow.Subtract(_spawnTime).TotalSeconds;

            if (_leftSecondsToSpawn <= 0)
            {
                // Generation resets _spawnTime, so the value is positive again on the next tick.
                GenerateNewWorkLocations();
            }
        }

        public void ManualDestroy()
        {
            SaveLoadManager.Instance.CommonComponentSaver.RemoveComponentFromSaveList(this);
        }

        public void GoToWorkLocation(WorkLocationController workLocationController)
        {
            _locationManager.GoToWorkLocation(workLocationController);
        }

        public bool IsOnWorkNow()
        {
            return _currentWorkLocation != null;
        }

        public WorkLocationController GetCurrentWorkLocation()
        {
            return _currentWorkLocation;
        }

        /// <summary>
        /// Ending the current job (for another or for none) removes it from the offers, matched by
        /// template, since a job restored from the save is another object than its offer.
        /// </summary>
        public void SetCurrentWorkLocation(WorkLocationController workLocation)
        {
            if (_currentWorkLocation != null)
            {
                _availableWorkLocations.RemoveAll(offer => offer.GetTemplate() == _currentWorkLocation.GetTemplate());
                
                SetDirty(true);
            }

            // The new job is neither added to nor removed from the offers; passing null only ends
            // the current one.
            _currentWorkLocation = workLocation;
        }

        public double GetLeftSecondsToSpawn()
        {
            return _leftSecondsToSpawn;
        }

        private bool TryRestoreFromModel()
        {
            var savingString = SaveLoadManager.Instance.CommonComponentSaver.GetCommonComponent(this);

            if (!string.IsNullOrEmpty(savingString))
            {
                // Kept so that GetSaveData reuses the same model later.
                _saveModel = new PlayerWorkSaveModel(new JSONObject(savingString));

                var currentWorkLocationSaveModel = _saveModel.CurrentWorkLocation;

                if (currentWorkLocationSaveModel != null)
                {
                    var locationTemplateName = currentWorkLocationSaveModel.LocationTemplateName;

                    if (!string.IsNullOrEmpty(locationTemplateName))
                    {
                        // A job whose template no longer exists is dropped, leaving the player
                        // without a current job.
                        if (ModelsData.WorkLocationsTemplates.ContainsKey(locationTemplateName))
                        {
                            // When no job is set yet, this call removes no offers and does not
                            // flag the state dirty.
                            SetCurrentWorkLocation(new WorkLocationController(
                                ModelsData.WorkLocationsTemplates[locationTemplateName], this,
                                currentWorkLocationSaveModel.OwnerNameLocalized,
                                currentWorkLocationSaveModel.OwnerSurnameLocalized));
                        }
                    }
                }

                if (_saveModel.LastWorkGeneration != null)
                {
                    _spawnTime = _saveModel.LastWorkGeneration.Value;

                    var currentTime = DateTime.UtcNow;

                    var diffDateTime = currentTime.Subtract(_spawnTime);

                    // Past the cooldown, the saved offers are discarded and a new set is
                    // generated; for example, a save 15000 s old regenerates.
                    if (diffDateTime.TotalSeconds > WorkCooldownSeconds)
                    {
                        GenerateNewWorkLocations();
                    }
                    else
                    {
                        _leftSecondsToSpawn = WorkCooldownSeconds - DateTime.UtcNow.Subtract(_spawnTime).TotalSeconds;

                        _availableWorkLocations.Clear();

                        foreach (var availableWorkLocationSaveModel in _saveModel.AvailableWorkLocations)
                        {
                            // Offers whose template name is empty or unknown are skipped.
                            if (!string.IsNullOrEmpty(availableWorkLocationSaveModel.LocationTemplateName) && ModelsData
                                .WorkLocationsTemplates.TryGetValue(availableWorkLocationSaveModel.LocationTemplateName,
                                    out var workLocationTemplate))
                            {
                                _availableWorkLocations.Add(new WorkLocationController(workLocationTemplate, this,
                                    availableWorkLocationSaveModel.OwnerNameLocalized,
                                    availableWorkLocationSaveModel.OwnerSurnameLocalized));
                            }
                        }
                    }
                }
                else
                {
                    // A save without a generation time gets new offers at once.
                    GenerateNewWorkLocations();
                }

                // Returns true whenever a save string exists, even if no job or offer could be
                // rebuilt.
                return true;
            }

            return false;
        }

        public List<WorkLocationController> GetAvailableWorkLocations()
        {
            return _availableWorkLocations;
        }

        public string GetComponentName()
        {
            return "work_controller";
        }

        public string GetSaveData()
        {
            if (_saveModel == null)
            {
                _saveModel = new PlayerWorkSaveModel();
            }

            _saveModel.CurrentWorkLocation = _currentWorkLocation?.GetSaveModel();
            // Always written, so a save produced here carries a generation time and the next
            // restore takes the cooldown path.
            _saveModel.LastWorkGeneration = _spawnTime;

            _saveModel.AvailableWorkLocations.Clear();

            foreach (var availableWorkLocation in _availableWorkLocations)
            {
                _saveModel.AvailableWorkLocations.Add(availableWorkLocation.GetSaveModel());
            }

            return _saveModel.GetSerializedJson().ToString();
        }

        public bool IsDirty()
        {
            return _isDirty;
        }

        public void SetDirty(bool isDirty)
        {
            _isDirty = isDirty;
        }

        private void GenerateNewWorkLocations()
        {
            _spawnTime = DateTime.UtcNow;
            _leftSecondsToSpawn = WorkCooldownSeconds;

            var availableWorkList = new WeightedList<WorkLocationTemplate>();

            // Reward budget for this set, 1800 to 2199, since the int overload excludes its
            // maximum.
            var biasNewPrice = UnityEngine.Random.Range(1800, 2200);
            
            _availableWorkLocations.Clear();

            foreach (var workTemplateKVP in ModelsData.WorkLocationsTemplates)
            {
                var workTemplate = workTemplateKVP.Value;

                availableWorkList.Add(workTemplate, workTemplate.RollChance);
            }

            while (availableWorkList.Count > 0 && biasNewPrice > 0)
            {
                var workTemplate = availableWorkList.GetRandom(true);

                // Each template's WorkQuest must be a key of ModelsData.QuestTemplates, because
                // the indexer reads it directly.
                var tempQuestTemplate = ModelsData.QuestTemplates[workTemplate.WorkQuest];

                // A pick costing more than the remaining budget adds nothing: with 2000 left, a
                // 1200 reward leaves 800, and then a 900 reward is skipped. The loop ends once the
                // weighted list is empty or the budget reaches zero.
                if (biasNewPrice >= tempQuestTemplate.FullRewardPrice)
                {
                    biasNewPrice -= tempQuestTemplate.FullRewardPrice;

                    // Generated offers have no owner name or surname.
                    _availableWorkLocations.Add(new WorkLocationController(workTemplate, this, null, null));
                }
            }

            // Flags the new set for saving and announces it on the PlayerWorkEvents topic.
            SetDirty(true);

            (EventBus.Instance).Publish(Topic.PlayerWorkEvents,
                new BaseEventBusMessage(Topic.PlayerWorkEvents, "new_work_generated", null));
        }
    }
}
