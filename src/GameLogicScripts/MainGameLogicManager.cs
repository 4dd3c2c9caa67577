using System;
using System.Collections;
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DisplayManagement;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using GameLogicScripts.GlobalWorldManagement;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameLogicScripts
{
    /// <summary>
    /// Loads the game behind the loader screen: shows the loader, runs the loading steps over
    /// frames while its bar fills, and hides it when loading ends. The loader's buttons pause the
    /// loading behind their dialogs, resume it, or restart it as a new game. Loading builds the
    /// world, which it then ticks, and the level of the player's location (a scene named in
    /// ScenesData.json, {location name: scene name}); travel switches that level.
    /// </summary>
    public class MainGameLogicManager : MonoBehaviour
    {
        /// <summary>
        /// The loader screen moves its bar to a new amount over this time.
        /// </summary>
        private const float LoaderBarFillTime = 1f;

        private LoaderScreen _loaderScreen;
        private Coroutine _loading;
        private bool _loadingStopped;
        private GlobalWorldController _world;

        public static MainGameLogicManager Instance { get; private set; }

        /// <summary>
        /// Needs the display manager; starts loading at once.
        /// </summary>
        public void Initialize()
        {
            Instance = this;
            var showParams = new Dictionary<string, object> {{"with_control_buttons", true}};
            _loaderScreen = DisplayManager.Instance.ShowPanelView("LoaderScreen", showParams) as LoaderScreen;
            _loading = StartCoroutine(LoadGame());
        }

        /// <summary>
        /// Pauses loading before its next step, until ContinueLoadingGame.
        /// </summary>
        public void StopLoading()
        {
            _loadingStopped = true;
        }

        public void ContinueLoadingGame()
        {
            _loadingStopped = false;
        }

        /// <summary>
        /// Deletes the saved progress and loads again from the start, so a new game is loaded.
        /// </summary>
        public void StartNewGame()
        {
            StopCoroutine(_loading);
            DestroyWorld();
            SaveLoadManager.Instance.ClearAllSaveData();
            _loadingStopped = false;
            _loading = StartCoroutine(LoadGame());
        }

        /// <summary>
        /// Leaves the current level for another location: the level is saved and unloaded,
        /// changeLocation moves the player to the new location, and its level loads behind the
        /// loader.
        /// </summary>
        public void SwitchLevel(Action changeLocation)
        {
            _world.OnLocalLevelUnload();
            changeLocation();
            _loaderScreen = DisplayManager.Instance.ShowPanelView("LoaderScreen") as LoaderScreen;
            _loading = StartCoroutine(LoadLevel());
        }

        private void Update()
        {
            if (_world != null)
            {
                _world.ManualUpdate(Time.deltaTime);
            }
        }

        private IEnumerator LoadGame()
        {
            yield return WaitWhileStopped();

            // The saved state, or a new game when there is none (as after StartNewGame).
            _world = gameObject.AddComponent<GlobalWorldController>();
            _world.Initialize();
            _world.LoadWorldState();
            _loaderScreen.SetProgressBarFillAmount(0.5f);
            yield return WaitWhileStopped();

            yield return LoadLevel();
        }

        /// <summary>
        /// The gameplay screen comes before the level is restored, since its HUD builds on the
        /// level's "OnLoadFinished".
        /// </summary>
        private IEnumerator LoadLevel()
        {
            var scenes = new JSONObject(ReferencesManager.Instance.GetReference(ReferencesNames.ScenesData));
            yield return SceneManager.LoadSceneAsync(scenes.GetStringField(_world.GameLocationManager.CurrentLocation.Name));
            DisplayManager.Instance.ShowScreenView("GamePlayScreenView");
            _world.OnLocalLevelLoaded();

            _loaderScreen.SetProgressBarFillAmount(1f);
            yield return new WaitForSeconds(LoaderBarFillTime);
            yield return WaitWhileStopped();
            _loaderScreen.HideScreen();
            _loaderScreen = null;
            _loading = null;
        }

        /// <summary>
        /// Drops a world loaded before a new game, unsaved: its level and its entities.
        /// </summary>
        private void DestroyWorld()
        {
            if (_world == null)
            {
                return;
            }

            if (_world.LevelManager.IsOnLocation())
            {
                _world.LevelManager.OnLocationUnload();
            }
            _world.EntityManager.ManualDestroy();
            Destroy(_world.LevelManager);
            Destroy(_world);
            _world = null;
        }

        private IEnumerator WaitWhileStopped()
        {
            while (_loadingStopped)
            {
                yield return null;
            }
        }
    }
}
