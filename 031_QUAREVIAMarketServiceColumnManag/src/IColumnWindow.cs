/*
 * A named window whose active tab is an editable column storage, with events for changes of tab
 * and name, and its enablement provider.
 */
#region using

using System;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract
{
	#region IColumnWindow

	public interface IColumnWindow
	{
		event EventHandler<EventArgs> ActiveTabChanged;
		event EventHandler<EventArgs> NameChanged;

		string                       Name { get; }
		IEditableColumnStorage ActiveTab { get; }
		IColumnEnablementProvider EnablementProvider { get; }
	}

	#endregion
}
