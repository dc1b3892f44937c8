/*
 * Maps a streamed data row into a ThermometerQuote and supplies the labels to request for it. The
 * price display hint part of each quote, and the leading labels, come from an inner
 * PriceDisplayHintDataMapper built once in the constructor. This mapper appends its own
 * current-price and open labels, picking the current-price label by quote mode and trade-quote
 * availability.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.Components.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Thermometer;
using System.Collections.Generic;
using System.Linq;

namespace QUAREVIA.Monitor.Service.MonitorController.Thermometer
{
	internal sealed class ThermometerDataMapper : EquatableType, IDataMapper<ThermometerQuote>
	{
		private readonly QuoteMode _quoteMode;
		private readonly bool _hasNoTradeQuotes;

		private readonly PriceDisplayHintDataMapper _priceDisplayHintDataMapper;

		public ThermometerDataMapper(QuoteMode quoteMode, bool hasNoTradeQuotes)
		{
			_quoteMode = quoteMode;
			_hasNoTradeQuotes = hasNoTradeQuotes;
			// Session high/low mode is fixed; only the quote mode and the no-trade flag vary
			// between instances.
			_priceDisplayHintDataMapper = new PriceDisplayHintDataMapper(HighLowMode.Session, _quoteMode, false, _hasNoTradeQuotes);
		}

		#region IDataMapper<ThermometerQuote> Members

		ThermometerQuote IDataMapper<ThermometerQuote>.Create(IDataRow dataRow)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");

			// Columns are read by fixed position: 0 is NetChange, 4 High, 5 Low, 6 Current and 7
			// Open, each possibly null.
			return new ThermometerQuote
			{
				PriceDisplayHint = ((IDataMapper<PriceDisplayHint>)_priceDisplayHintDataMapper).Create(dataRow),
				NetChange = dataRow.AsNullableDouble(0),
				High = dataRow.AsNullableDouble(4),
				Low = dataRow.AsNullableDouble(5),
				Current = dataRow.AsNullableDouble(6),
				Open = dataRow.AsNullableDouble(7)
			};
		}

		public ThermometerQuote Empty
		{
			get
			{
				var result = new ThermometerQuote();
				result.Reset();

				return result;
			}
		}

		public IList<string> GetLabels()
		{
			const string openLabel = "Open";

			const string currentLast = "LastPrice";
			const string currentLastTradeToday = "LastTradeToday";

			var dataLabels = _priceDisplayHintDataMapper.GetLabels().ToList();
			
			// Example: in Quote mode, or when the symbol has no trade quotes, the hint labels are
			// followed by LastPrice then Open; otherwise by LastTradeToday then Open.
			if (_quoteMode == QuoteMode.Quote || _hasNoTradeQuotes)
			{
				dataLabels.AddRange(new[] { currentLast, openLabel });
			}
			else
			{
				dataLabels.AddRange(new[] { currentLastTradeToday, openLabel });
			}

			return dataLabels;
		}

		#endregion
	}
}
