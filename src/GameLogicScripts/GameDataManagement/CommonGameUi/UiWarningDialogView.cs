/*
 * Warning dialog that fills its title and text from show parameters, plays show and hide
 * animations, and closes after the hide animation. On close it passes a reason string to
 * OnWindowClosedAction. Only the cancel button is wired here, and it closes with "cancel_button".
 */
using System.Collections;
using System.Collections.Generic;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using CoreScripts.SoundManagement;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi
{
	public class UiWarningDialogView : UiBaseDialogView
	{
		public GameObject CancelButton;
	
		public UILabel TitleLabel;
		public UILabel WarningText;
		protected Animation _dialogAnimation;
		protected bool _hideAnimationPlaying = false;

		public System.Action<string> OnWindowClosedAction;

		private void Awake()
		{
			_dialogAnimation = GetComponent<Animation>();

			// MainRoot is placed at y -2000 as soon as the component wakes, before OnInitialize
			// plays the show animation.
			MainRoot.transform.position = new Vector3(0, -2000, 0);
		}

		protected override void OnInitialize(Dictionary<string, object> showParams)
		{
			UIEventListener.Get(CancelButton).onClick = CancelButtonClicked;

			if (showParams != null)
			{
				if (showParams.ContainsKey("text"))
				{
					WarningText.text = Localization.Get(showParams["text"] as string);
				}

				// Checked after the key-based entry, so a localized value overrides a key when
				// both are given; the same holds for the title.
				if (showParams.ContainsKey("localizedText"))
				{
					WarningText.text = showParams["localizedText"] as string;
				}

				if (showParams.ContainsKey("title"))
				{
					TitleLabel.text = Localization.Get(showParams["title"] as string);
				}

				if (showParams.ContainsKey("localizedTitle"))
				{
					TitleLabel.text = showParams["localizedTitle"] as string;
				}
			}

			_dialogAnimation.Play("DialogShowAnimation");
			
			SoundManager.Instance.PlayUiSound("ui_slide_2");
		}

		protected void StartAnimatedClose(string closeParam)
		{
			// Guards against a second close while the hide animation runs.
			if (_hideAnimationPlaying)
			{
				return;
			}
			
			_hideAnimationPlaying = true;
			SoundManager.Instance.PlayUiSound("ui_slide_1", 0, 0.3f);
			_dialogAnimation.Play("DialogHideAnimation");
			StartCoroutine(CloseAnimationCoroutine(closeParam));
		}

		IEnumerator CloseAnimationCoroutine(string closeParam)
		{
			// WaitForSeconds uses scaled time, so with Time.timeScale at 0 this wait does not
			// finish. The callback runs before Close.
			yield return new WaitForSeconds(0.7f);
			OnWindowClosedAction?.Invoke(closeParam);
			Close();
		}

		void CancelButtonClicked(GameObject go)
		{
			StartAnimatedClose("cancel_button");
		}
	}
}
