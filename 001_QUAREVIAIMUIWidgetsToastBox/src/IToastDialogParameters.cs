/*
 * Hooks a toast calls before opening, on each lifetime poll, and after closing.
 */
namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	public interface IToastDialogParameters
	{
		void BeforeOpen();
		bool CheckTime();
		void AfterClosed();
	}
}
