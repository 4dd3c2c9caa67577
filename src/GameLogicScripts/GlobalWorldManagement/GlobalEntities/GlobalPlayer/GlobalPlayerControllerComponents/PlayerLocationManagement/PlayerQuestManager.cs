using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using GameLogicScripts.GameDataManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement
{
    /// <summary>
    /// The quest of the player's current job, saved under "work_quest" (empty when there is none).
    /// </summary>
    public class PlayerQuestManager : ISavingCommonGameComponent
    {
        private readonly PlayerCurrentLocationManager _locationManager;

        public PlayerQuestManager(PlayerCurrentLocationManager locationManager)
        {
            _locationManager = locationManager;
            SaveLoadManager.Instance.CommonComponentSaver.AddComponentToSaveList(this);
        }

        public WorkQuest CurrentQuest { get; private set; }

        /// <summary>
        /// Called when a work level is in: the quest in progress goes on, else the saved one comes
        /// back, else the job's quest starts afresh.
        /// </summary>
        public void CreateQuestFromSaveData()
        {
            if (CurrentQuest != null)
            {
                return;
            }

            var savedQuest = SaveLoadManager.Instance.CommonComponentSaver.GetCommonComponent(this);
            if (string.IsNullOrEmpty(savedQuest))
            {
                var workTemplate = _locationManager.PlayerWorkController.GetCurrentWorkLocation().GetTemplate();
                CurrentQuest = new WorkQuest(ModelsData.QuestTemplates[workTemplate.WorkQuest]);
            }
            else
            {
                CurrentQuest = new WorkQuest(new WorkQuestSaveModel(new JSONObject(savedQuest)));
            }
        }

        /// <summary>
        /// Null without a quest or a room of that id.
        /// </summary>
        public WorkQuestRoomController GetQuestRoomController(string roomId)
        {
            return CurrentQuest?.GetQuestRoomController(roomId);
        }

        /// <summary>
        /// Pays the reward the progress has earned and drops the quest.
        /// </summary>
        public void EndCurrentQuest()
        {
            if (CurrentQuest == null)
            {
                return;
            }

            var reward = CurrentQuest.GetCurrentRewardPrice();
            HardCurrency.Instance.WriteMoney(HardCurrency.Instance.GetMoneyAmount() + reward, reward);
            CurrentQuest.ManualDestroy();
            CurrentQuest = null;
        }

        public void ManualDestroy()
        {
            SaveLoadManager.Instance.CommonComponentSaver.RemoveComponentFromSaveList(this);
            CurrentQuest?.ManualDestroy();
            CurrentQuest = null;
        }

        public string GetComponentName()
        {
            return "work_quest";
        }

        public string GetSaveData()
        {
            return CurrentQuest == null ? string.Empty : CurrentQuest.GetSerializedJson();
        }

        public bool IsDirty()
        {
            return true;
        }

        public void SetDirty(bool isDirty)
        {
        }
    }
}
