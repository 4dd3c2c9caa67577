/*
 * Base class for dialogs. Initialize registers the view with DisplayManager as active, applies an
 * optional "depth" show parameter, then runs the subclass hook. Close unregisters the view, fires
 * OnCloseAction, runs OnClose and destroys the game object, in that order. ManualUpdate forwards
 * to a per-frame hook.
 */
using System.Collections.Generic;
using CoreScripts.DisplayManagement.UiManagement.SpiteAtlasManagement;
using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers
{
    public class UiBaseDialogView : UiBaseView
    {
        public System.Action<UiBaseDialogView> OnCloseAction;

        public void Initialize(Dictionary<string, object> showParams)
        {
            OnBaseInitialize(showParams);
            OnInitialize(showParams);
        }

        protected virtual void OnInitialize(Dictionary<string, object> showParams)
        {
        }

        private void OnBaseInitialize(Dictionary<string, object> showParams)
        {
            DisplayManager.Instance.AddActiveView(this);
            if (showParams != null && showParams.ContainsKey("depth"))
            {
                // The value must be a boxed int. NGUITools.AdjustDepth shifts the depths under
                // this object by it, which lets a dialog sit above other views.
                int depth = (int) showParams["depth"];
                NGUITools.AdjustDepth(gameObject, depth);
            }
        }

        public void ManualUpdate(float deltaTime)
        {
            OnManualUpdate(deltaTime);
        }

        protected virtual void OnManualUpdate(float deltaTime)
        {
        }

        public void Close()
        {
            OnBaseClose();
            OnClose();
            Object.Destroy(gameObject);
        }

        protected virtual void OnClose()
        {
        }

        private void OnBaseClose()
        {
            DisplayManager.Instance.RemoveActiveView(this);
            if (OnCloseAction != null)
            {
                OnCloseAction(this);
            }
        }
    }
}
