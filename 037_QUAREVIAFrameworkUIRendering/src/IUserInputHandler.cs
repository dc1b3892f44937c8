/*
 * Receives user input events one at a time and returns a bool for each.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
	public interface IUserInputHandler
	{
		bool ProcessUserEvent(object sender, UserInputEventArgs args);
	}
}
