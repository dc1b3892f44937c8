/*
 * Assembles the text of an InstrumentsGroup CDP request by filling a six-slot template. The slots
 * are, in order: requested attributes, the symbol in single quotes, the fixed word options, an
 * optional filter for option type, month range and series-number range, an optional distinct
 * keyword, and the notification-mode statement. Optional parts that are absent become empty
 * strings, so the result can contain runs of spaces.
 */
namespace QUAREVIA.Framework.Service.CdpClient.InstrumentGroup
{
	using System;
	using System.Text;
    using QUAREVIA.Framework.Domain.Data.TimeSeries;
    using QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;
    using QUAREVIA.Framework.Core.Utility;

    internal sealed class InstrumentGroupQuery
	{
		#region Static interface

		/// <summary>
		/// For internal purpose.
		/// </summary>
		public static String Build(String optionSymbol, InstrumentAttributes instrumentAttributes,
			OptionGroupSubscriptionParameters optionGroupSubscriptionParameters, EntryDuplicationMode entryDuplicationMode, 
			DataUpdateMode dataUpdateMode)
		{
			// Example: attributes statement A, symbol X, call options only, no ranges,
			// ShowDuplicateEntries and mode statement M give "request InstrumentsGroup A for
			// commodity 'X' filter options option_type 'C'  M", with two spaces where distinct
			// would go.
			return String.Format(INSTRUMENT_GROUP_REQUEST_TEMPLATE, getRequestedAttributes(instrumentAttributes),
				optionSymbol, OPTIONS_FOR_UNDERLYING, generateOptionGroupStatement(optionGroupSubscriptionParameters),
				generateDuplicateEntryModeStatement(entryDuplicationMode), CdpQueryUtility.GetNotificationModeStatement(dataUpdateMode));
		}

		#endregion Static interface

		#region Private

		private static String getRequestedAttributes(InstrumentAttributes instrumentAttributes)
		{
			QUAREVIAUtils.VerifyArgument(instrumentAttributes != InstrumentAttributes.None, "Invalid instrument attributes.");

			return CdpQueryUtility.GetInstrumentAttributesStatement(instrumentAttributes);
		}

		private static String generateOptionGroupStatement(OptionGroupSubscriptionParameters optionGroupSubscriptionParameters)
		{
			StringBuilder statementBuilder = new StringBuilder();

			if (optionGroupSubscriptionParameters.OptionType != null)
			{
				// Call maps to C and any other option type that is set maps to P; this piece has
				// no leading space, unlike the pieces appended after it.
				statementBuilder.Append($"option_type '{(optionGroupSubscriptionParameters.OptionType == OptionType.Call ? "C" : "P")}'");
			}

			// Only the first month decides whether the range is written; the last month is
			// formatted in the same step without its own check.
			if (optionGroupSubscriptionParameters.FirstSeriesMonth != null)
			{
				statementBuilder.Append($" series_months {generateMonthStatement(optionGroupSubscriptionParameters.FirstSeriesMonth)}" +
				                        $" {generateMonthStatement(optionGroupSubscriptionParameters.LastSeriesMonth)}");
			}

			if (optionGroupSubscriptionParameters.FirstSeriesNumber != null)
			{
				statementBuilder.Append($" series_numbers {optionGroupSubscriptionParameters.FirstSeriesNumber}" +
				                        $" {optionGroupSubscriptionParameters.LastSeriesNumber}");
			}

			return statementBuilder.ToString();
		}

		private static String generateMonthStatement(MonthData monthData)
		{
			// The month is zero-padded to two digits and the year follows unpadded, so month 7 of
			// year Y becomes 07/Y.
			return $"{monthData.Month:00}/{monthData.Year}";
		}

		private static String generateDuplicateEntryModeStatement(EntryDuplicationMode duplicationMode)
		{
			// Only ShowDuplicateEntries drops the keyword; every other mode yields distinct.
			return duplicationMode == EntryDuplicationMode.ShowDuplicateEntries ? string.Empty : DISTINCT;
		}

		#endregion Private

		#region Constants

		private const String INSTRUMENT_GROUP_REQUEST_TEMPLATE =
			"request InstrumentsGroup {0} for commodity '{1}' filter {2} {3} {4} {5}";

		private const String OPTIONS_FOR_UNDERLYING = "options";

		private const String DISTINCT = "distinct";

		#endregion Constants
	}
}
