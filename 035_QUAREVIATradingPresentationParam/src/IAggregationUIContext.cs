/*
 * Context for aggregation row presenters: the current trade side, numeric helper, market-making
 * flag, model enablements, the leg for each column, and per-column decimal formatting.
 */
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Aggregation;
using QUAREVIA.Trading.Presentation.Parameters.RowPresenters;

namespace QUAREVIA.Trading.Presentation.Parameters
{
	internal interface IAggregationUIContext : IColumnNumericFormatter<decimal>
	{
		TradeSide TradeSide { get; }

		NumericHelper Numeric { get; }

		bool IsInMarketMakingMode { get; }

		ModelEnablements ModelEnablements { get; }

		Leg GetLeg(int columnIndex);
	}
}
