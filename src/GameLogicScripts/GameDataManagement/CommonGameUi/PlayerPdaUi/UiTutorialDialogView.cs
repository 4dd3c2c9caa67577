/*
 * Shows a tutorial dialog that cannot be dismissed by clicking the background until a countdown
 * ends. The countdown is 5 seconds by default, or the "close_timer" value passed in showParams.
 * Each manual update decrements the timer and relabels the OK button, gray with seconds remaining,
 * then white without them. After that, a click plays the hide animation and reports "close" to
 * OnWindowClosedAction 0.7 seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using CoreScripts.SoundManagement;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi
{
	public class UiTutorialDialogView : UiBaseDialogView
	{
		public Action<string> OnWindowClosedAction;
		[SerializeField]
		private GameObject _closingBackground;
		[SerializeField]
		private UILabel _closeButtonLabel;
		protected Animation _dialogAnimation;
		protected bool _hideAnimationPlaying;
		/// <summary>
		/// The countdown is in seconds; OnManualUpdate decrements it and CloseClicked checks it.
		/// </summary>
		private float _closeableTimer = 5f;

		public UiTutorialDialogView()
		{
		}

		private void Awake()
		{
			this._dialogAnimation = base.GetComponent<Animation>();
			this.MainRoot.transform.position = new Vector3(0f, -2000f, 0f);
		}

		protected override void OnInitialize(Dictionary<string, object> showParams)
		{
			UIEventListener.Get(this._closingBackground).onClick += new UIEventListener.VoidDelegate(this.CloseClicked);
			this._dialogAnimation.Play("DialogShowAnimation");
			SoundManager.Instance.PlayUiSound("ui_slide_2", 0f, 1f, false);
			if (showParams != null && showParams.ContainsKey("close_timer"))
			{
				// The value must be a boxed float. A boxed int or double makes this unboxing cast
				// throw.
				this._closeableTimer = (float)showParams["close_timer"];
			}
		}

		protected override void OnManualUpdate(float deltaTime)
		{
			if (this._closeableTimer > 0f)
			{
				// Decrementing stops once the timer reaches zero or below, though the last step
				// can leave it slightly negative.
				this._closeableTimer -= deltaTime;
			}
			// Rounding up keeps the label from showing zero too early; for example, 4.2 seconds
			// shows 5 and 0.05 shows 1.
			int num = Mathf.CeilToInt(this._closeableTimer);
			if (num > 0)
			{
				string str = string.Concat(new object[]
				{
					" ",
					num,
					" sec."
				});
				this._closeButtonLabel.text = Localization.Get("ui-ok") + str;
				this._closeButtonLabel.color = Color.gray;
			}
			else
			{
				this._closeButtonLabel.text = Localization.Get("ui-ok");
				this._closeButtonLabel.color = Color.white;
			}
		}

		private void CloseClicked(GameObject go)
		{
			// Clicks are accepted once the timer drops below 0.1. At 0.05 the label still reads 1
			// sec., but the dialog already closes.
			if (this._closeableTimer >= 0.1f)
			{
				return;
			}
			this.StartAnimatedClose("close");
		}

		protected void StartAnimatedClose(string closeParam)
		{
			// A second click during the hide animation is ignored, and nothing in this class
			// clears the flag.
			if (this._hideAnimationPlaying)
			{
				return;
			}
			this._hideAnimationPlaying = true;
			SoundManager.Instance.PlayUiSound("ui_slide_1", 0f, 0.3f, false);
			this._dialogAnimation.Play("DialogHideAnimation");
			base.StartCoroutine(this.CloseAnimationCoroutine(closeParam));
		}

		private IEnumerator CloseAnimationCoroutine(string closeParam)
		{
			// The listener runs only after the 0.7 second hide animation, and it runs before
			// Close.
			yield return new WaitForSeconds(0.7f);
			if (this.OnWindowClosedAction != null)
			{
				this.OnWindowClosedAction(closeParam);
			}
			this.Close();
			yield break;
		}
	}
}
