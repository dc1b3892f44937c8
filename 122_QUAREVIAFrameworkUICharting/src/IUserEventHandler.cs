/*
 * Contract for objects receiving user input events with their sender.
 */
using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Framework.UI.Charting
{
	public interface IUserEventHandler
	{
		void UserInputHandler(object sender, UserInputEventArgs args);
	}
}
