using System.Collections.Generic;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DisplayManagement.UiManagement.SpiteAtlasManagement;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using UnityEngine;

namespace CoreScripts.DisplayManagement
{
    /// <summary>
    /// Owns the UI: a root object with UIRoot, UIPanel and a UI camera, under which dialogs, panels
    /// and screens are instantiated from the prefabs named in Paths.json. Ticks the active dialogs,
    /// the panels it showed and the current screen every frame. Panels opened with show false
    /// belong to their caller, who shows, hides and ticks them.
    /// </summary>
    public class DisplayManager : MonoBehaviour
    {
        private const int UiLayer = 5;
        private const string FullScreenTextPanelName = "FullScreenTextPanel";

        private readonly List<UiBaseDialogView> _activeDialogs = new List<UiBaseDialogView>();
        private readonly List<UiBasePanelView> _shownPanels = new List<UiBasePanelView>();
        private UiBaseScreenView _currentScreen;
        private GameObject _uiRootObject;
        private UIRoot _uiRoot;
        private float _uiPixelSizeAdjustment = 1f;

        public static DisplayManager Instance { get; private set; }

        public AtlasManager AtlasManager { get; private set; }

        /// <summary>
        /// Needs the resources: Paths.json for the prefabs and SpritesData.json for the atlases.
        /// </summary>
        public void Initialize()
        {
            Instance = this;

            _uiRootObject = new GameObject("UiRoot");
            _uiRootObject.layer = UiLayer;
            DontDestroyOnLoad(_uiRootObject);
            _uiRoot = _uiRootObject.AddComponent<UIRoot>();
            _uiRootObject.AddComponent<UIPanel>();

            var cameraObject = new GameObject("UiCamera");
            cameraObject.layer = UiLayer;
            cameraObject.transform.parent = _uiRootObject.transform;
            var uiCamera = cameraObject.AddComponent<Camera>();
            uiCamera.orthographic = true;
            uiCamera.clearFlags = CameraClearFlags.Depth;
            uiCamera.cullingMask = 1 << UiLayer;
            cameraObject.AddComponent<UICamera>();

            UpdateUiPixelSizeAdjustement(Screen.height);
            AtlasManager = new AtlasManager();
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            _activeDialogs.RemoveAll(dialog => dialog == null);
            foreach (UiBaseDialogView dialog in _activeDialogs.ToArray())
            {
                if (dialog != null)
                    dialog.ManualUpdate(deltaTime);
            }

            _shownPanels.RemoveAll(panel => panel == null);
            foreach (UiBasePanelView panel in _shownPanels.ToArray())
            {
                if (panel != null)
                    panel.ManualUpdate(deltaTime);
            }

            if (_currentScreen != null)
                _currentScreen.ManualUpdate(deltaTime);
        }

        #region Views

        /// <summary>
        /// Null when the name has no prefab or the prefab has no dialog view.
        /// </summary>
        public UiBaseDialogView ShowDialogView(string dialogName, Dictionary<string, object> showParams)
        {
            var dialog = CreateView<UiBaseDialogView>(dialogName);
            if (dialog != null)
                dialog.Initialize(showParams);
            return dialog;
        }

        /// <summary>
        /// With show false the panel is initialized but neither shown nor ticked here.
        /// </summary>
        public UiBasePanelView ShowPanelView(string panelName, Dictionary<string, object> showParams = null, bool show = true)
        {
            var panel = CreateView<UiBasePanelView>(panelName);
            if (panel == null)
                return null;
            panel.Initialize(showParams);
            if (show)
            {
                panel.Show();
                _shownPanels.Add(panel);
            }
            return panel;
        }

        /// <summary>
        /// Closes the current screen, then shows and ticks the named one.
        /// </summary>
        public UiBaseScreenView ShowScreenView(string screenName)
        {
            if (_currentScreen != null)
                _currentScreen.Close();
            _currentScreen = CreateView<UiBaseScreenView>(screenName);
            if (_currentScreen != null)
                _currentScreen.Initialize();
            return _currentScreen;
        }

        public void AddActiveView(UiBaseDialogView dialog)
        {
            if (!_activeDialogs.Contains(dialog))
                _activeDialogs.Add(dialog);
        }

        public void RemoveActiveView(UiBaseDialogView dialog)
        {
            _activeDialogs.Remove(dialog);
        }

        /// <summary>
        /// Fades the text in, holds it and fades it out on a panel that then destroys itself.
        /// </summary>
        public void ShowFullScreenText(string text, float fadeInTime, float showTime, float fadeOutTime)
        {
            var textPanel = ShowPanelView(FullScreenTextPanelName) as FullScreenTextController;
            if (textPanel != null)
                textPanel.ShowText(text, fadeInTime, showTime, fadeOutTime);
        }

        private T CreateView<T>(string viewName) where T : UiBaseView
        {
            GameObject viewObject = AssetResourcesManager.AddChildFromReference(_uiRootObject, viewName);
            if (viewObject == null)
                return null;
            var view = viewObject.GetComponent<T>();
            if (view == null)
            {
                Debug.LogError(viewName + " has no " + typeof(T).Name);
                Destroy(viewObject);
            }
            return view;
        }

        #endregion

        #region Pixel size

        /// <summary>
        /// UI pixels per screen pixel, for turning screen distances into UI distances.
        /// </summary>
        public float GetUiPixelSizeAdjustement()
        {
            return _uiPixelSizeAdjustment;
        }

        /// <summary>
        /// Takes the screen height just set, which Screen reports only from the next frame on.
        /// </summary>
        public void UpdateUiPixelSizeAdjustement(int screenHeight)
        {
            _uiPixelSizeAdjustment = screenHeight > 0 ? (float) _uiRoot.manualHeight / screenHeight : 1f;
        }

        #endregion
    }
}
