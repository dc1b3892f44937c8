/*
 * A named sequence of ColumnData entries; IEditableColumnStorage adds editing on top of it.
 */
#region using

using System.Collections.Generic;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract
{
	#region IColumnStorage

	public interface IColumnStorage
	{
		string                   Name { get; }
		IEnumerable<ColumnData> Columns { get; }
	}

	#endregion
}
