/*
 * Character stats dialog. On initialize it creates an empty stat-view list, repositions the stats
 * grid, hooks the close button and activates the grid as if the stats category had been chosen.
 */
using System.Collections.Generic;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.GlobalPlayerUi;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerDialogs
{
    public class UiCharacterStatsDialogView : UiBaseDialogView
    {
        public GameObject StatsCategoryButton;

        public UIGrid StatsGridPlacer;
        public GameObject StatItemPrefab;

        public GameObject CloseWindowButton;

        private List<UpgradableStatView> _statViews;

        protected override void OnInitialize(Dictionary<string, object> showParams)
        {
            InitStats();

            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;
            // Called with null because the handler does not use its game object argument.
            OnStatsClicked(null);
        }

        private void InitStats()
        {
            _statViews = new List<UpgradableStatView>();
            StatsGridPlacer.Reposition();
        }

        private void UpdateStats()
        {
            // Refreshes each view held in _statViews; InitStats leaves that list empty.
            foreach (UpgradableStatView statView in _statViews)
            {
                statView.UpdateView();
            }
        }

        private void OnStatsClicked(GameObject go)
        {
            StatsGridPlacer.gameObject.SetActive(true);
        }

        private void OnCloseClicked(GameObject go)
        {
            Close();
        }
    }
}
