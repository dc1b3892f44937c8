/*
 * Converts one recordset row into a LabelData by reading fourteen fixed column positions, 0
 * through 13, as strings, booleans or nullable unsigned integers. The three nullable integer
 * columns become enums, with a fallback when the cell holds no value. Empty supplies the value
 * that LatestValueBuilder falls back to when there is no row to map.
 */
namespace QUAREVIA.Framework.Service.CdpClient.LabelList
{
	using System;
	using QUAREVIA.Framework.Service.CdpClientContract;
	using QUAREVIA.Framework.Service.CdpClientContract.LabelList;

	internal sealed class LabelListDataMapper : IDataMapper<LabelData>
	{
		/// <exception cref="CdpMappingException">Thrown if recordset data contains fewer columns than required.</exception>
		public LabelData Create(IDataRow dataRow)
		{
			// Columns are read by position only, so the recordset must deliver them in exactly the
			// order of the index constants below.
			String labelName = dataRow.AsString(NAME_COLUMN_INDEX);
			String symbol = dataRow.AsString(SYMBOL_COLUMN_INDEX);
			String tmdxOriginalSymbol = dataRow.AsString(TMDX_ORIGINAL_SYMBOL_COLUMN_INDEX);
			String tmbOriginalSymbol = dataRow.AsString(TMB_ORIGINAL_SYMBOL_COLUMN_INDEX);
			Boolean atinkable = dataRow.AsBool(ATINKABLE_COLUMN_INDEX);
			Boolean cybosTradable = dataRow.AsBool(CYBOS_TRADABLE_COLUMN_INDEX);
			Boolean historical = dataRow.AsBool(HISTORICAL_COLUMN_INDEX);
			Boolean tradable = dataRow.AsBool(TRADABLE_COLUMN_INDEX);
			UInt32? labelClass = dataRow.AsNullableUInt32(LABEL_CLASS_COLUMN_INDEX);
			UInt32? dataType = dataRow.AsNullableUInt32(DATA_TYPE_COLUMN_INDEX);
			String visibilityTicket = dataRow.AsString(VISIBILITY_TICKET_COLUMN_INDEX);
			Boolean isVisible = dataRow.AsBool(IS_VISIBLE_COLUMN_INDEX);
			String labelDescription = dataRow.AsString(LABEL_DESCRIPTION__COLUMN_INDEX);
			UInt32? consumerType = dataRow.AsNullableUInt32(CONSUMER_TYPE__COLUMN_INDEX);

			// A missing value falls back to Unknown, None and None respectively; a present value
			// is cast without a range check, so a number with no matching enum member passes
			// through as that raw number.
			LabelDataType itemDataType = (LabelDataType)(dataType ?? (UInt32)LabelDataType.Unknown);
			LabelClass itemLabelClass = (LabelClass)(labelClass.HasValue ? labelClass.Value : (UInt32)LabelClass.None);
			LabelConsumerClass labelConsumerType = (LabelConsumerClass)(consumerType.HasValue ? consumerType.Value : (UInt32)LabelConsumerClass.None);

			return new LabelData(labelName, symbol, tmdxOriginalSymbol, tmbOriginalSymbol, visibilityTicket, itemDataType,
				atinkable, cybosTradable, historical, tradable, itemLabelClass, isVisible, labelDescription, labelConsumerType);
		}

		public LabelData Empty => LabelData.Empty;

		#region Constants

		/// <summary>
		/// Each index is a zero-based column position in the row handed to Create.
		/// </summary>
		private const Int32 NAME_COLUMN_INDEX = 0;
		private const Int32 SYMBOL_COLUMN_INDEX = 1;
		private const Int32 TMDX_ORIGINAL_SYMBOL_COLUMN_INDEX = 2;
		private const Int32 TMB_ORIGINAL_SYMBOL_COLUMN_INDEX = 3;
		private const Int32 ATINKABLE_COLUMN_INDEX = 4;
		private const Int32 CYBOS_TRADABLE_COLUMN_INDEX = 5;
		private const Int32 HISTORICAL_COLUMN_INDEX = 6;
		private const Int32 TRADABLE_COLUMN_INDEX = 7;
		private const Int32 LABEL_CLASS_COLUMN_INDEX = 8;
		private const Int32 DATA_TYPE_COLUMN_INDEX = 9;
		private const Int32 VISIBILITY_TICKET_COLUMN_INDEX = 10;
		private const Int32 IS_VISIBLE_COLUMN_INDEX = 11;
		private const Int32 LABEL_DESCRIPTION__COLUMN_INDEX = 12;
		private const Int32 CONSUMER_TYPE__COLUMN_INDEX = 13;

		#endregion Constants
	}
}
