/*
 * ActionContext is never null. ContextMenuData starts null and is settable, so a handler can
 * supply the menu to show.
 */
using System;

namespace QUAREVIA.Options.OptionWindow.UI.Contract
{
	public sealed class ContextMenuRequestedEventArgs : EventArgs
	{
		public ContextMenuRequestedEventArgs(OptionWindowActionContext actionContext)
		{
			ActionContext = actionContext ?? OptionWindowActionContext.Empty;
		}

		public OptionWindowActionContext ActionContext { get; private set; }

		public OptionWindowContextMenuData ContextMenuData { get; set; }
	}
}
