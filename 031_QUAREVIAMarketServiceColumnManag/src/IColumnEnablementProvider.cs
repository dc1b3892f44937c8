/*
 * Reports whether a column type is enabled, along with a readiness flag and an event raised when
 * enablement changes.
 */
#region using

using System;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract
{
	#region IColumnEnablementProvider

	public interface IColumnEnablementProvider
	{
		event EventHandler<EventArgs> EnablementChanged;

		bool IsEnablementReady { get; }

		bool IsEnabled(ColumnTypeId typeId);
	}

	#endregion
}
