/*
 * Shows a dialog describing a work location, with one of two sections chosen by the dialog type.
 * Both the type and the location come from showParams. A background click closes the dialog with
 * "close", and the go-to-work button closes it with "go_to_work". Either way, the hide animation
 * plays and OnWindowClosedAction receives that string 0.7 seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using CoreScripts.SoundManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi
{
	public class UiWorkInteractionDialogView : UiBaseDialogView
	{
		[SerializeField]
		private UILabel _houseNameLabel;
		[SerializeField]
		private UILabel _houseDescriptionLabel;
		[SerializeField]
		private UIWidget _okWidget;
		[SerializeField]
		private UIWidget _moneyRequireWidget;
		[SerializeField]
		private GameObject _closingBackground;
		[SerializeField]
		private GameObject _goToWorkButton;
		public Action<string> OnWindowClosedAction;
		protected Animation _dialogAnimation;
		protected bool _hideAnimationPlaying;

		public UiWorkInteractionDialogView()
		{
		}

		private void Awake()
		{
			this._dialogAnimation = base.GetComponent<Animation>();
			this.MainRoot.transform.position = new Vector3(0f, -2000f, 0f);
		}

		protected override void OnInitialize(Dictionary<string, object> showParams)
		{
			// showParams must be non-null and hold "dialog_type" as a boxed
			// WorkInteractionDialogType and "house_controller" as a WorkLocationController. A
			// missing key throws KeyNotFoundException, and a wrong type throws
			// InvalidCastException.
			WorkInteractionDialogType type = (WorkInteractionDialogType)showParams["dialog_type"];
			this.SetDialogType(type);
			UIEventListener.Get(this._closingBackground).onClick += new UIEventListener.VoidDelegate(this.CloseClicked);
			UIEventListener.Get(this._goToWorkButton).onClick += new UIEventListener.VoidDelegate(this.GoToWorkClicked);
			WorkLocationController workLocationController = (WorkLocationController)showParams["house_controller"];
			// The name and description come from the location's template and are passed through
			// Localization.Get.
			this._houseNameLabel.text = Localization.Get(workLocationController.GetTemplate().LocalizedName);
			this._houseDescriptionLabel.text = Localization.Get(workLocationController.GetTemplate().LocalizedDescription);
			this._dialogAnimation.Play("DialogShowAnimation");
			SoundManager.Instance.PlayUiSound("ui_slide_2", 0f, 1f, false);
		}

		private void GoToWorkClicked(GameObject go)
		{
			this.StartAnimatedClose("go_to_work");
		}

		private void CloseClicked(GameObject go)
		{
			this.StartAnimatedClose("close");
		}

		/// <summary>
		/// Hiding both sections first means at most one is visible after any call, even when a type
		/// is set again.
		/// </summary>
		private void SetDialogType(WorkInteractionDialogType dialogType)
		{
			this.DisableAllWidgets();
			// Any type other than Ok or MoneyRequirement leaves both sections hidden.
			if (dialogType != WorkInteractionDialogType.Ok)
			{
				if (dialogType == WorkInteractionDialogType.MoneyRequirement)
				{
					this._moneyRequireWidget.gameObject.SetActive(true);
				}
			}
			else
			{
				this._okWidget.gameObject.SetActive(true);
			}
		}

		private void DisableAllWidgets()
		{
			this._okWidget.gameObject.SetActive(false);
			this._moneyRequireWidget.gameObject.SetActive(false);
		}

		/// <summary>
		/// Whichever button is clicked first decides the close string; later clicks are ignored and
		/// nothing here resets the flag.
		/// </summary>
		protected void StartAnimatedClose(string closeParam)
		{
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
			// The wait matches the hide animation, and the listener is called before Close.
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
