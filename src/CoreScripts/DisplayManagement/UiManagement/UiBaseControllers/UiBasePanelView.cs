/*
 * Base class for panels. It offers an initialise hook, Show and Hide that toggle MainRoot and
 * track IsShowing, a per-frame update that runs only while showing, and ManualDestroy, which runs
 * a hook and then destroys the game object. The hooks run before MainRoot is toggled, so OnShow
 * still sees the root inactive and OnHide still sees it active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers
{
    public class UiBasePanelView : UiBaseView
    {
        public bool IsShowing { get; protected set; }

        public void Initialize(Dictionary<string, object> showParams = null)
        {
            OnInitialize(showParams);
            // Set only after the hook returns, so it is still false inside OnInitialize.
            Initialized = true;
        }

        protected virtual void OnInitialize(Dictionary<string, object> showParams)
        {
        }

        public void Show()
        {
            OnShow();
            MainRoot.gameObject.SetActive(true);
            IsShowing = true;
        }

        protected virtual void OnShow()
        {
        }

        public void Hide()
        {
            OnHide();
            MainRoot.gameObject.SetActive(false);
            IsShowing = false;
        }

        protected virtual void OnHide()
        {
        }

        public void ManualUpdate(float deltaTime)
        {
            if (IsShowing)
                OnManualUpdate(deltaTime);
        }

        protected virtual void OnManualUpdate(float deltaTime)
        {
        }

        public void ManualDestroy()
        {
            OnManualDestroy();
            Object.Destroy(gameObject);
        }

        protected virtual void OnManualDestroy()
        {
        }
    }
}
