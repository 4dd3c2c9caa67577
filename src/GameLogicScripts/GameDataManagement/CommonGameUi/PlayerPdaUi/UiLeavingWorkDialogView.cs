/*
 * Shows a confirmation dialog for leaving the current work location. On initialization it reads
 * the player's current work location and current quest to fill in the place name, the reward text
 * and a progress bar. It then wires the two click targets and plays the show animation. Both click
 * targets go through StartAnimatedClose with a different string, so the OnWindowClosedAction
 * listener can tell "leave_work" from "close".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using CoreScripts.SoundManagement;
using GameLogicScripts.GlobalWorldManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi
{
	public class UiLeavingWorkDialogView : UiBaseDialogView
	{
		[SerializeField]
		private UILabel _workPlaceNameLabel;
		[SerializeField]
		private UILabel _workResultsDescriptionLabel;
		[SerializeField]
		private UISprite _workProgressSprite;
		[SerializeField]
		private GameObject _leaveWorkButton;
		[SerializeField]
		private GameObject _closingBackground;
		public Action<string> OnWindowClosedAction;
		protected Animation _dialogAnimation;
		protected bool _hideAnimationPlaying;

		public UiLeavingWorkDialogView()
		{
		}

		private void Awake()
		{
			this._dialogAnimation = base.GetComponent<Animation>();
			// Starts the main root 2000 units below the origin; OnInitialize is where the show
			// animation is played.
			this.MainRoot.transform.position = new Vector3(0f, -2000f, 0f);
		}

		protected override void OnInitialize(Dictionary<string, object> showParams)
		{
			PlayerCurrentLocationManager currentLocationManager = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager;
			WorkLocationController workLocationController = currentLocationManager.PlayerWorkController.GetCurrentWorkLocation();
			this._workPlaceNameLabel.text = Localization.Get(workLocationController.GetTemplate().LocalizedName);
			// The format puts argument {1}, the localized phrase, first and the price second,
			// followed by a dollar sign. For example, a reward price of 150 gives "<phrase> 150$".
			this._workResultsDescriptionLabel.text = string.Format(this.GetCurrentPriceFormatText(), currentLocationManager.PlayerQuestManager.CurrentQuest.GetCurrentRewardPrice(), Localization.Get("if_you_will_leave_work"));
			// The quest's total progress is assigned directly as the sprite's fill fraction.
			this._workProgressSprite.fillAmount = currentLocationManager.PlayerQuestManager.CurrentQuest.GetTotalProgress();
			UIEventListener.Get(this._leaveWorkButton).onClick += new UIEventListener.VoidDelegate(this.LeaveWorkClicked);
			UIEventListener.Get(this._closingBackground).onClick += new UIEventListener.VoidDelegate(this.CloseClicked);
			this._dialogAnimation.Play("DialogShowAnimation");
			SoundManager.Instance.PlayUiSound("ui_slide_2", 0f, 1f, false);
		}

		private void LeaveWorkClicked(GameObject go)
		{
			this.StartAnimatedClose("leave_work");
		}

		private void CloseClicked(GameObject go)
		{
			this.StartAnimatedClose("close");
		}

		protected void StartAnimatedClose(string closeParam)
		{
			// The first click wins and any later click is ignored. Nothing in this class clears
			// the flag, so each dialog instance closes once.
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
			// The 0.7 second wait lets the hide animation play before the listener runs and the
			// dialog is closed.
			yield return new WaitForSeconds(0.7f);
			if (this.OnWindowClosedAction != null)
			{
				// The listener is told which close path was taken before Close runs.
				this.OnWindowClosedAction(closeParam);
			}
			this.Close();
			yield break;
		}

		private string GetCurrentPriceFormatText()
		{
			return "{1} {0}$";
		}
	}
}
