/*
 * Shows a countdown until the player's work controller next spawns, formatted as hours, minutes
 * and seconds. While enabled, Update polls the controller every frame, and the label is
 * reformatted only when the whole-second value changes.
 */
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GlobalWorldManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi.WorkUi
{
	public class UiWorkEmptyPlaceholderView : UiBaseWidgetView
	{
		[SerializeField]
		private UILabel _cooldownLabel;
		private PlayerWorkController _workController;
		private long _currentSecondsLeft;
		private bool _isEnabled;

		public UiWorkEmptyPlaceholderView()
		{
		}

		protected override void OnWidgetEnable()
		{
			this._workController = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerWorkController;
			this._isEnabled = true;
		}

		protected override void OnWidgetDisable()
		{
			this._isEnabled = false;
		}

		private void Update()
		{
			if (!this._isEnabled)
			{
				return;
			}
			// The controller is captured in OnWidgetEnable, and the _isEnabled check keeps Update
			// from reading it before then.
			this.UpdateTimer((long)this._workController.GetLeftSecondsToSpawn());
		}

		private void UpdateTimer(long timeLeft)
		{
			if (timeLeft == this._currentSecondsLeft)
			{
				return;
			}
			this._currentSecondsLeft = timeLeft;
			// For example, 3725 seconds is 1 hour and 125 seconds, which is 2 minutes and 5
			// seconds, giving "01:02:05". Hours are clamped to 24. A negative value such as -5
			// truncates to 0 hours and 0 minutes, and the seconds clamp to 0, giving "00:00:00".
			long num = timeLeft / 3600L;
			timeLeft -= num * 3600L;
			long num2 = timeLeft / 60L;
			timeLeft -= num2 * 60L;
			this._cooldownLabel.text = string.Format("{0:00}:{1:00}:{2:00}", Mathf.Clamp((float)num, 0f, 24f), Mathf.Clamp((float)num2, 0f, 59f), Mathf.Clamp((float)timeLeft, 0f, 59f));
		}
	}
}
