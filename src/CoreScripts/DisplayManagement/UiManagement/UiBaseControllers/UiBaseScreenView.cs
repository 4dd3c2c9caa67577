using System.Collections.Generic;
using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers
{
    /// <summary>
    /// Screen base: the one full view the display manager shows and ticks at a time, such as the
    /// gameplay screen. The panels it opens belong to the display manager, so a screen destroys
    /// them itself in OnClose.
    /// </summary>
    public class UiBaseScreenView : UiBaseView
    {
        public void Initialize()
        {
            OnInitialize();
            Initialized = true;
        }

        protected virtual void OnInitialize()
        {
        }

        public void ManualUpdate(float deltaTime)
        {
            OnManualUpdate(deltaTime);
        }

        protected virtual void OnManualUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// OnClose runs before the screen's object is destroyed.
        /// </summary>
        public void Close()
        {
            OnClose();
            Object.Destroy(gameObject);
        }

        protected virtual void OnClose()
        {
        }

        protected UiBasePanelView ShowPanelView(string panelName, Dictionary<string, object> showParams = null)
        {
            return DisplayManager.Instance.ShowPanelView(panelName, showParams);
        }
    }
}
