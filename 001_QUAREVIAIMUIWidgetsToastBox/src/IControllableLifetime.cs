/*
 * Contract LifetimeGovernor polls: IsAlive gates adding; a false CheckTime triggers Shutdown.
 */
namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	public interface IControllableLifetime
	{
		bool IsAlive { get; }
		bool CheckTime();
		void Shutdown();
	}
}
