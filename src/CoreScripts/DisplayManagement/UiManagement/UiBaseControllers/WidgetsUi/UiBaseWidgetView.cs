using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi
{
    /// <summary>
    /// Widget base: a part of a panel or screen, initialized, ticked and destroyed by its owner.
    /// Enable and Disable switch the widget's object on and off.
    /// </summary>
    public class UiBaseWidgetView : UiBaseView
    {
        private UIWidget _rootWidget;

        public void Initialize()
        {
            OnInitialize();
            Initialized = true;
        }

        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Leaves the root widget's alpha as it is, so a caller can fade the widget in.
        /// </summary>
        public void Enable()
        {
            gameObject.SetActive(true);
            OnWidgetEnable();
        }

        protected virtual void OnWidgetEnable()
        {
        }

        /// <summary>
        /// Hides the widget at once; every caller passes false, and nothing animates a hide.
        /// </summary>
        public void Disable(bool animated = false)
        {
            OnWidgetDisable();
            gameObject.SetActive(false);
        }

        protected virtual void OnWidgetDisable()
        {
        }

        public void RefreshView()
        {
            OnRefreshView();
        }

        protected virtual void OnRefreshView()
        {
        }

        public void ManualUpdate(float deltaTime)
        {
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

        /// <summary>
        /// The widget on the view's own object, whose alpha fades the whole view.
        /// </summary>
        public UIWidget GetRootWidget()
        {
            if (_rootWidget == null)
            {
                _rootWidget = GetComponent<UIWidget>();
            }

            return _rootWidget;
        }
    }
}
