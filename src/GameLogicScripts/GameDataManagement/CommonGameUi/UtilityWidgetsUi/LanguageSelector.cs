/*
 * Shows the current language as a flag sprite and its own-language name. Previous and next buttons
 * ask SettingsManager to switch language and return the new name. Each change updates both visuals
 * and raises OnLanguageChanged with that name. Both tables are keyed by the language names
 * SettingsManager returns, so a name missing from them throws on lookup.
 */
using System;
using System.Collections.Generic;
using CoreScripts;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UtilityWidgetsUi
{
	public class LanguageSelector : UiBaseWidgetView
	{
		[SerializeField]
		private GameObject _prevLanguageButton;
		
		[SerializeField]
		private GameObject _nextLanguageButton;
		
		/// <summary>
		/// Single delegate field; UiSettingsView assigns it with =, which replaces any other
		/// handler.
		/// </summary>
		public Action<string> OnLanguageChanged;
		
		[SerializeField]
		private UISprite _flagSprite;
	
		[SerializeField]
		private UILabel _languageLabel;

		private Dictionary<string, string> _langToFlag;

		private Dictionary<string, string> _langToName;
		private SettingsManager _settingsManager;

		protected override void OnInitialize()
		{
			UIEventListener.Get(_prevLanguageButton).onClick += OnPrevLanguageClicked;
			
			UIEventListener.Get(_nextLanguageButton).onClick += OnNextLanguageClicked;

			_settingsManager = GameManager.Instance.DataManager.ResourcesManager.SettingsManager;
		
			// The tables must be filled before GetLanguageFromSettings looks the current language
			// up in them.
			InitializeSprites();
			InitializeName();
			GetLanguageFromSettings();
		}

		private void GetLanguageFromSettings()
		{
			var languageIndex = _settingsManager.GetCurrentLanguage();

			_flagSprite.spriteName = _langToFlag[languageIndex];
			_languageLabel.text = _langToName[languageIndex];
		}
	
		private void OnPrevLanguageClicked(GameObject go)
		{
			// SettingsManager changes the language setting itself; this view only redraws and
			// notifies.
			var newLanguageName = _settingsManager.SetAndReturnPrevLanguage();
			UpdateViewAndSendUpdateMessage(newLanguageName);
		}
		
		private void OnNextLanguageClicked(GameObject go)
		{
			var newLanguageName = _settingsManager.SetAndReturnNextLanguage();
			UpdateViewAndSendUpdateMessage(newLanguageName);
		}
	
		private void UpdateViewAndSendUpdateMessage(string newLanguageName)
		{
			_flagSprite.spriteName = _langToFlag[newLanguageName];
			_languageLabel.text = _langToName[newLanguageName];
			OnLanguageChanged?.Invoke(newLanguageName);
		}
	
		private void InitializeSprites()
		{
			// Values are sprite names for _flagSprite.
			_langToFlag = new Dictionary<string, string>();
			_langToFlag["English"] = "Flag_UsEng";
			_langToFlag["Russian"] = "Flag_Russia";
			_langToFlag["Italian"] = "Flag_Italy";
			_langToFlag["German"] = "Flag_Germany";
			_langToFlag["French"] = "Flag_France";
			_langToFlag["Spanish"] = "Flag_Spain";
			_langToFlag["Portuguese"] = "Flag_Portugal";
			_langToFlag["Turkish"] = "Flag_Turkey";
			_langToFlag["Polish"] = "Flag_Poland";
			_langToFlag["Indonesian"] = "Flag_Indonesia";
			_langToFlag["Thai"] = "Flag_Thailand";
			_langToFlag["Korean"] = "Flag_Korea";
			_langToFlag["Japanese"] = "Flag_Japan";
		}

		private void InitializeName()
		{
			// Values are shown as label text, each written in its own language and script.
			_langToName = new Dictionary<string, string>();
			_langToName["English"] = "English";
			_langToName["Russian"] = "Русский";
			_langToName["Italian"] = "Italiano";
			_langToName["German"] = "Deutsche";
			_langToName["French"] = "Français";
			_langToName["Spanish"] = "Español";
			_langToName["Portuguese"] = "Português";
			_langToName["Turkish"] = "Türk";
			_langToName["Polish"] = "Polskie";
			_langToName["Indonesian"] = "bahasa Indonesia";
			_langToName["Thai"] = "ภาษาไทย";
			_langToName["Korean"] = "한국어";
			_langToName["Japanese"] = "日本語";
		}
	}
}
