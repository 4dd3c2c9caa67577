/*
 * Settings panel that shows the current settings preset on toggle and slider buttons, lets the
 * player change them, and writes them back only when the save button is clicked. OnInitialize sets
 * up each child control with this view as its link target and fills the controls from
 * SettingsManager.CurrentPreset in InitSettings. It also wires the language selector to relabel
 * the save button. Clicks arrive in ButtonClicked, which rebuilds the clicked toggle's
 * "name:value" label and recomputes the quality bar. WriteSettings copies the control states back
 * into the preset, saves it and applies it to the running level.
 */
using System.Collections.Generic;
using CoreScripts;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using CoreScripts.SoundManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using Firebase.Analytics;
using GameLogicScripts.GameDataManagement.CommonGameUi.UtilityWidgetsUi;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi
{
	public class UiSettingsView : UiBaseWidgetView, IUiButtonLinkedView
	{
		/// <summary>
		/// Filled image whose fillAmount, set by UpdateProgressBar, is the share of six counted
		/// graphics choices, from 0 to 1.
		/// </summary>
		[SerializeField]
		private UISprite _progressSprite;
	
		[SerializeField]
		[Space]
		private LanguageSelector _languageSelectorWidget;
	
		[SerializeField]
		private UiToggleButton _musicToggleButton;
	
		[SerializeField]
		private UiToggleButton _soundToggleButton;
	
		[SerializeField]
		private UiToggleButton _shadowsButton;
	
		[SerializeField]
		private UiToggleButton _grassButton;
	
		[SerializeField]
		private UiToggleButton _renderingButton;
	
		[SerializeField]
		private UiToggleButton _fpsLimitButton;
	
		[SerializeField]
		private UiSliderButton _textureResButton;
	
		[SerializeField]
		private UiToggleButton _screenResButton;
	
		[SerializeField]
		private UiButtonController _saveButton;
	
		[SerializeField]
		private UiButtonController _saveAndExitButton;
	
		[SerializeField]
		private UiSliderButton _sensitivityButton;

		/// <summary>
		/// Save-button captions keyed by the same language names LanguageSelector uses; built in
		/// InitializeApplyButtonNames.
		/// </summary>
		private Dictionary<string, string> _applyButtonLabelNames;

		protected override void OnInitialize()
		{
			// Each button gets this view, the IUiButtonLinkedView whose ButtonClicked receives the
			// button that was clicked.
			_saveButton.Initialize(this);
			_saveAndExitButton.Initialize(this);
			_languageSelectorWidget.Initialize();
		
			_musicToggleButton.Initialize(this);
			_soundToggleButton.Initialize(this);
			_textureResButton.Initialize(this);
			_shadowsButton.Initialize(this);
			_grassButton.Initialize(this);
			_renderingButton.Initialize(this);
			_screenResButton.Initialize(this);
			_fpsLimitButton.Initialize(this);
			_sensitivityButton.Initialize(this);
		
			// Runs after all the Initialize calls above, so the controls it fills are already set
			// up.
			InitSettings();
		
			// The caption table has to exist before the first lookup. The selector callback is
			// assigned last, with =, so it replaces any earlier handler rather than adding to it.
			InitializeApplyButtonNames();
			UpdateApplyButtonName(GameManager.Instance.DataManager.ResourcesManager.SettingsManager.GetCurrentLanguage());
			_languageSelectorWidget.OnLanguageChanged = UpdateApplyButtonName;
		}

		void InitSettings()
		{
			SettingsManager settingsManager = GameManager.Instance.DataManager.ResourcesManager.SettingsManager;

			// Each toggle's on state is the positive form of the preset value: music on means
			// MuteMusic is false, and shadows on means ShadowsQuality is not 0.
			_musicToggleButton.SetState(!settingsManager.CurrentPreset.MuteMusic);
			_musicToggleButton.SetLabelText(Localization.Get("options-music") + ":" + Localization.Get(
				settingsManager.CurrentPreset.MuteMusic ? "ui-off" : "ui-on"));
			_soundToggleButton.SetState(!settingsManager.CurrentPreset.MuteSounds);
			_soundToggleButton.SetLabelText(Localization.Get("options-sound") + ":" + Localization.Get(
				settingsManager.CurrentPreset.MuteSounds ? "ui-off" : "ui-on"));
			_shadowsButton.SetState(!(settingsManager.CurrentPreset.GraphicsSettings.ShadowsQuality == 0));
			_shadowsButton.SetLabelText(Localization.Get("video_options-shadows") + ":" + Localization.Get(
				settingsManager.CurrentPreset.GraphicsSettings.ShadowsQuality == 0 ? "ui-off" : "ui-on"));
			_grassButton.SetState(!(settingsManager.CurrentPreset.GraphicsSettings.GrassAmount == 0));
			_grassButton.SetLabelText(Localization.Get("video_options-grass_amount") + ":" + Localization.Get(
				settingsManager.CurrentPreset.GraphicsSettings.GrassAmount == 0 ? "ui-off" : "ui-on"));
			_renderingButton.SetState(settingsManager.CurrentPreset.GraphicsSettings.UseDeferredRendering);
			_renderingButton.SetLabelText(Localization.Get("video_options-use_deferred") + ":" + Localization.Get(
				!settingsManager.CurrentPreset.GraphicsSettings.UseDeferredRendering ? "ui-off" : "ui-on"));
			// FPS toggle on means UseFpsLimit is true and the label shows 30; off shows 60. These
			// numbers go into the label directly, not through Localization.
			_fpsLimitButton.SetState(settingsManager.CurrentPreset.GraphicsSettings.UseFpsLimit);
			_fpsLimitButton.SetLabelText(Localization.Get("video_options-fps_limit") + ":" +
										 (!settingsManager.CurrentPreset.GraphicsSettings.UseFpsLimit ? "60" : "30"));
			_screenResButton.SetState(settingsManager.CurrentPreset.GraphicsSettings.UseFullScreenRes);
			_screenResButton.SetLabelText(Localization.Get("video_options-screen_res") + ":" + Localization.Get(
				!settingsManager.CurrentPreset.GraphicsSettings.UseFullScreenRes ? "ui-low" : "ui-high"));

			// Label texts for the texture slider, keyed by floats from 0.25 to 1.05. The first key
			// gets the high caption, in line with UpdateProgressBar, which counts only mode 0.
			string textureResString = Localization.Get("video_options-texture_res") + ":";
			Dictionary<float, string> textureResData = new Dictionary<float, string>();
			textureResData[0.25f] = textureResString + Localization.Get("ui-high");
			textureResData[0.55f] = textureResString + Localization.Get("ui-med");
			textureResData[1.05f] = textureResString + Localization.Get("ui-low");

			// SetData gets 0, 2, the stored TextureResolutionMode and 1; WriteSettings copies
			// CurrentValue back unchanged.
			_textureResButton.SetInvertedProgressFill(true);
			_textureResButton.SetData(0, 2, settingsManager.CurrentPreset.GraphicsSettings.TextureResolutionMode, 1);
			_textureResButton.SetTextData(textureResData);

			// Reads the texture slider's CurrentValue, so it must come after SetData above.
			UpdateProgressBar();

			string sensitivityString = Localization.Get("control_options-control_sensitivity") + ":";
			Dictionary<float, string> sensitivityData = new Dictionary<float, string>();
			sensitivityData[0.35f] = sensitivityString + Localization.Get("ui-low");
			sensitivityData[0.75f] = sensitivityString + Localization.Get("ui-med");
			sensitivityData[1.05f] = sensitivityString + Localization.Get("ui-high");

			// Sensitivity is a float on the preset but an integer of hundredths on the slider. For
			// example, 1.237 floors to 123, and WriteSettings turns that back into 1.23, so the
			// third decimal is dropped after a save.
			float value = settingsManager.CurrentPreset.ControlSensivity;
			_sensitivityButton.SetData(0, 800, Mathf.FloorToInt(value*100f), 40);
			_sensitivityButton.SetTextData(sensitivityData);
		}

		/// <summary>
		/// Counts six choices: texture mode 0, shadows on, grass on, deferred rendering on, full
		/// screen resolution on and FPS limit off. The fill is count over six, so shadows and grass
		/// alone give 2/6, about 0.33. max is a float, so this is not integer division.
		/// </summary>
		private void UpdateProgressBar()
		{
			int count = 0;
			float max = 6;
		
			if (_textureResButton.CurrentValue == 0)
			{
				count++;
			}

			if (_shadowsButton.IsOnState())
			{
				count++;
			}

			if (_grassButton.IsOnState())
			{
				count++;
			}

			if (_renderingButton.IsOnState())
			{
				count++;
			}

			if (_screenResButton.IsOnState())
			{
				count++;
			}

			if (!_fpsLimitButton.IsOnState())
			{
				count++;
			}

			if (count > max)
			{
				count = (int)max;
			}

			_progressSprite.fillAmount = count / max;
		}

		/// <summary>
		/// Copies the controls into CurrentPreset, mapping toggles back to stored numbers (shadows
		/// 0 or 2, grass 0 or 1, sensitivity CurrentValue times 0.01). It then saves the preset and
		/// applies it to the level. Only the save button reaches this, so other clicks change the
		/// panel but not the preset.
		/// </summary>
		void WriteSettings()
		{
			SettingsManager settingsManager = GameManager.Instance.DataManager.ResourcesManager.SettingsManager;
			settingsManager.CurrentPreset.MuteMusic = !_musicToggleButton.IsOnState();
			settingsManager.CurrentPreset.MuteSounds = !_soundToggleButton.IsOnState();
			settingsManager.CurrentPreset.GraphicsSettings.ShadowsQuality = !_shadowsButton.IsOnState() ? 0 : 2;
			settingsManager.CurrentPreset.GraphicsSettings.GrassAmount = !_grassButton.IsOnState() ? 0 : 1;
			settingsManager.CurrentPreset.GraphicsSettings.UseDeferredRendering = _renderingButton.IsOnState();
			settingsManager.CurrentPreset.GraphicsSettings.UseFpsLimit = _fpsLimitButton.IsOnState();
			settingsManager.CurrentPreset.GraphicsSettings.TextureResolutionMode = _textureResButton.CurrentValue;
			settingsManager.CurrentPreset.GraphicsSettings.UseFullScreenRes = _screenResButton.IsOnState();
			settingsManager.CurrentPreset.ControlSensivity = _sensitivityButton.CurrentValue * 0.01f;
			
			settingsManager.SaveSettings();
			GameManager.Instance.DataManager.ResourcesManager.SettingsManager.ApplySettingsInGameLevel();
		}

		public void ButtonClicked(UiButtonController button)
		{
			if (button == _saveButton)
			{
				_saveButton.TweenPressAnimation();
				SaveButtonClicked();
			}else if (button == _saveAndExitButton)
			{
				_saveAndExitButton.TweenPressAnimation();

				// Publishes the SaveGame topic on the event bus with "SaveGameSync" as its
				// payload.
				EventBus.Instance.Publish(Topic.SaveGame,
					new BaseEventBusMessage(Topic.SaveGame, "SaveGameSync"));
			}
			else if (button == _musicToggleButton)
			{
				// Toggle labels are rebuilt from IsOnState at click time, using the same keys as
				// InitSettings.
				_musicToggleButton.SetLabelText(Localization.Get("options-music") + ":" + Localization.Get(
					!_musicToggleButton.IsOnState() ? "ui-off" : "ui-on"));
			}
			else if (button == _soundToggleButton)
			{
				_soundToggleButton.SetLabelText(Localization.Get("options-sound") + ":" + Localization.Get(
					!_soundToggleButton.IsOnState() ? "ui-off" : "ui-on"));
			}
			else if (button == _textureResButton || button == _sensitivityButton)
			{
			}
			else if (button == _shadowsButton)
			{
				_shadowsButton.SetLabelText(Localization.Get("video_options-shadows") + ":" +
											Localization.Get(!_shadowsButton.IsOnState() ? "ui-off" : "ui-on"));
			}
			else if (button == _grassButton)
			{
				_grassButton.SetLabelText(Localization.Get("video_options-grass_amount") + ":" + Localization.Get(
					!_grassButton.IsOnState() ? "ui-off" : "ui-on"));
			}
			else if (button == _renderingButton)
			{
				_renderingButton.SetLabelText(Localization.Get("video_options-use_deferred") + ":" + Localization.Get(
					!_renderingButton.IsOnState() ? "ui-off" : "ui-on"));
			}
			else if (button == _screenResButton)
			{
				_screenResButton.SetLabelText(Localization.Get("video_options-screen_res") + ":" + Localization.Get(
					!_screenResButton.IsOnState() ? "ui-low" : "ui-high"));
			}
			else if (button == _fpsLimitButton)
			{
				_fpsLimitButton.SetLabelText(Localization.Get("video_options-fps_limit") + ":" +
											 (!_fpsLimitButton.IsOnState() ? "60" : "30"));
			}
		
			// Runs for every linked button, including save and the sliders, so a texture slider
			// change shows in the bar at once.
			UpdateProgressBar();
		}

		void SaveButtonClicked()
		{
			WriteSettings();
		}

		public void ButtonPressed(UiButtonController button, bool pressed)
		{
		}
	
		/// <summary>
		/// Captions are stored here as literal text per language instead of coming from
		/// Localization. The keys must match the names SettingsManager and LanguageSelector use.
		/// </summary>
		private void InitializeApplyButtonNames()
		{
			_applyButtonLabelNames = new Dictionary<string, string>();
			_applyButtonLabelNames["English"] = "APPLY SETTINGS";
			_applyButtonLabelNames["Russian"] = "ПРИМЕНИТЬ НАСТРОЙКИ";
			_applyButtonLabelNames["Italian"] = "APPLICA LE IMPOSTAZIONI";
			_applyButtonLabelNames["German"] = "EINSTELLUNGEN ÜBERNEHMEN";
			_applyButtonLabelNames["French"] = "APPLIQUER LES PARAMÈTRES";
			_applyButtonLabelNames["Spanish"] = "APLICAR CONFIGURACIONES";
			_applyButtonLabelNames["Portuguese"] = "APLICAR CONFIGURAÇÕES";
			_applyButtonLabelNames["Turkish"] = "AYARLARI UYGULA";
			_applyButtonLabelNames["Polish"] = "ZASTOSUJ USTAWIENIA";
			_applyButtonLabelNames["Indonesian"] = "TERAPKAN PENGATURAN";
			_applyButtonLabelNames["Thai"] = "ใช้การตั้งค่า";
			_applyButtonLabelNames["Korean"] = "적용 설정";
			_applyButtonLabelNames["Japanese"] = "設定を適用する";
		}
	
		/// <summary>
		/// Looks up by indexer, so a language name missing from the table throws
		/// KeyNotFoundException.
		/// </summary>
		private void UpdateApplyButtonName(string languageName)
		{
			_saveButton.SetLabelText(_applyButtonLabelNames[languageName]);
		}
	}
}
