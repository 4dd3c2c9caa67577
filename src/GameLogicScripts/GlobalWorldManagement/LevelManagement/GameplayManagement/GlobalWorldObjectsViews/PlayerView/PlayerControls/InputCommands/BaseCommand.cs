/*
 * Base for input commands: Run takes an optional payload and does nothing unless a subclass
 * overrides it.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public abstract class BaseCommand
	{
		public virtual void Run(object data = null)
		{
		}
	}
}
