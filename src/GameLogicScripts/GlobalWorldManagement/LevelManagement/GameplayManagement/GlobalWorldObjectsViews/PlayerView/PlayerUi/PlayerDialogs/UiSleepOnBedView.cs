/*
 * Sleep dialog where the player picks 1 to 12 hours on a scroll bar. The labels show the hour
 * count and its price, and the skip button passes the hour count to SkipTimeAction and closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerDialogs
{
    public class UiSleepOnBedView : UiBaseDialogView
    {
        /// <summary>
        /// Price per skipped hour; the price label shows the hour count times this value.
        /// </summary>
        public static int SKIP_ONE_HOUR_PRICE = 1;

        public GameObject CloseWindowButton;
        public GameObject SkipTimeButton;

        public UIScrollBar ScrollBar;

        public UILabel HourLabel;
        public UILabel PriceLabel;

        public Action<int> SkipTimeAction;

        private EventDelegate _scrollEventDelegate;

        protected override void OnInitialize(Dictionary<string, object> showParams)
        {
            UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
            UIEventListener.Get(SkipTimeButton).onClick += SkipTime;

            // The delegate is stored so OnClose can remove the same instance from the scroll bar's
            // change list.
            _scrollEventDelegate = new EventDelegate(OnScrollBarChanged);
            ScrollBar.onChange.Add(_scrollEventDelegate);
        }

        protected override void OnClose()
        {
            base.OnClose();

            if (_scrollEventDelegate != null && ScrollBar != null)
            {
                ScrollBar.onChange.Remove(_scrollEventDelegate);
            }
        }

        private void CloseWindow(GameObject go)
        {
            Close();
        }

        private void SkipTime(GameObject go)
        {
            if (SkipTimeAction != null)
            {
                // This uses the same mapping as the labels: the bar value from 0 to 1 becomes 1 +
                // value * 11, truncated, so 0 gives 1 hour, 0.5 gives 6 and 1 gives 12.
                SkipTimeAction((int)(1 + ScrollBar.value * 11));
            }
            Close();
        }

        private void OnScrollBarChanged()
        {
            var currentValue = (int)(1 + ScrollBar.value * 11);
            HourLabel.text = currentValue + "/12"; 

            PriceLabel.text = (currentValue * SKIP_ONE_HOUR_PRICE).ToString();
        }
    }
}
