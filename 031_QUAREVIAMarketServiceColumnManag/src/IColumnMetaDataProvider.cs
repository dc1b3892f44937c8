/*
 * Supplies column categories and descriptions for each ColumnTypeId: label data, which depends on
 * QuoteMode, trading entity data, user-value entity data, or raw texts. Readiness is exposed as a
 * flag together with a change event.
 */
#region using

using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract
{
	#region IColumnMetaDataProvider

	public interface IColumnMetaDataProvider
	{
		event EventHandler<EventArgs> IsMetaDataReadyChanged;

		bool         IsMetaDataReady { get; }
		IEnumerable<ColumnCategory> Categories { get; }

		LabelData GetLabelData(ColumnTypeId typeId, QuoteMode quoteMode);
		TradingEntityData GetTradingEntityData(ColumnTypeId typeId);
		UserValueEntityData GetUserValueEntityData(ColumnTypeId typeId);
		RawColumnData GetRawColumnData(ColumnTypeId typeId);
	}

    #endregion
}
