/*
 * Serves as the plain, non-component base for the HUD controllers. Owners call ManualUpdate every
 * frame and ManualDestroy on teardown, and each forwards to a virtual hook that does nothing
 * unless overridden.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
	public class UiPanelsControllerBase
	{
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
		}

		protected virtual void OnManualDestroy()
		{
			
		}
	}
}
