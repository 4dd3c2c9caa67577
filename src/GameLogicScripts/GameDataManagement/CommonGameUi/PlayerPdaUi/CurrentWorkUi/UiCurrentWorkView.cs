using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GlobalWorldManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi.CurrentWorkUi
{
    /// <summary>
    /// The work tab's view of the job the player is on: owner, place, description, the reward
    /// earned so far against the full reward, and the quest's progress.
    /// </summary>
    public class UiCurrentWorkView : UiBaseWidgetView
    {
        [SerializeField]
        private UILabel _ownerNameLabel;
        [SerializeField]
        private UILabel _locationNameLabel;
        [SerializeField]
        private UILabel _workDescriptionLabel;
        [SerializeField]
        private UILabel _rewardLabel;
        [SerializeField]
        private UISprite _progressSprite;

        private WorkLocationController _workLocation;

        public void SetWorkLocation(WorkLocationController workLocation)
        {
            _workLocation = workLocation;
        }

        /// <summary>
        /// The quest exists only once the work level is in; until then the reward and progress
        /// read zero.
        /// </summary>
        public void UpdateView()
        {
            if (_workLocation == null)
                return;
            var template = _workLocation.GetTemplate();
            _ownerNameLabel.text = _workLocation.GetOwnerLocalizedName();
            _locationNameLabel.text = Localization.Get(template.LocalizedName);
            _workDescriptionLabel.text = Localization.Get(template.LocalizedDescription);

            var quest = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerQuestManager.CurrentQuest;
            var fullReward = ModelsData.QuestTemplates[template.WorkQuest].FullRewardPrice;
            _rewardLabel.text = string.Format("{0}$ / {1}$", quest != null ? quest.GetCurrentRewardPrice() : 0, fullReward);
            _progressSprite.fillAmount = quest != null ? quest.GetTotalProgress() : 0f;
        }
    }
}
