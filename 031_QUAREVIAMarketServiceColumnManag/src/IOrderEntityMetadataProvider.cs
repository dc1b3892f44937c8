/*
 * Maps order column identifiers to their display texts, signals changes to that set, and gives
 * each column's TcaMetricType; the value equality of ColumnTypeId lets it serve as the dictionary
 * key.
 */
#region using

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract
{
	#region IOrderEntityMetadataProvider

	public interface IOrderEntityMetadataProvider
	{
		event EventHandler<EventArgs> ColumnsChanged;

		IDictionary<ColumnTypeId, RawColumnData> OrderEntityData { get; }

        TcaMetricType GetTcaMetricType(ColumnTypeId columnTypeId);
    }

	#endregion
}
