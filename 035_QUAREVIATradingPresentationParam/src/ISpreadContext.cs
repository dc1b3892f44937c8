/*
 * Context for spread row presenters: per-column legs and decimal formatting, the numeric helper,
 * and whether only one leg is working.
 */
using QUAREVIA.Trading.Parameters.Spread;
using QUAREVIA.Trading.Presentation.Parameters.RowPresenters;

namespace QUAREVIA.Trading.Presentation.Parameters
{
	internal interface ISpreadContext : IColumnNumericFormatter<decimal>
	{
		NumericHelper Numeric { get; }

		bool HasOnlyOneWorkingLeg { get; }

		Leg GetLeg(int columnIndex);
	}
}
