/*
 * A Unity component holds references to a stat's icon, title, level label, progress label and
 * progress sprite. Initialize only delegates to UpdateView, so both entry points share the same
 * refresh path.
 */
using CoreScripts.DisplayManagement;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.GlobalPlayerUi
{
    public class UpgradableStatView : MonoBehaviour
    {
        public UISprite StatIcon;
        public UILabel StatTitle;
        public UILabel StatLevelInfo;
        public UILabel StatProgressInfo;
        public UISprite StatProgressSprite;
        

        public void Initialize()
        {
            UpdateView();
        }

        public void UpdateView()
        {
        }
    }
}
