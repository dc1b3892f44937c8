/*
 * Extends a column storage with adding columns, a check per type of whether a column may be added,
 * and a ColumnsChanged event.
 */
#region using

using System;
using System.Collections.Generic;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract
{
	#region IEditableColumnStorage

	public interface IEditableColumnStorage : IColumnStorage
	{
		event EventHandler<EventArgs> ColumnsChanged;

		void AddColumns(IEnumerable<ColumnData> columns);
		bool CanAddColumn(ColumnTypeId columnTypeId);
	}

	#endregion
}
