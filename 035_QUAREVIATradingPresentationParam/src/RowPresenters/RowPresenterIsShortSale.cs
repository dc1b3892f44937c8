/*
 * Builds the "Short" checkbox row and pairs it with an accessor that maps each leg column to its
 * short-sale flag. There is one variant for spread legs and one for aggregation legs. Both
 * accessors disable the checkbox when the leg cannot be shorted. The aggregation accessor reads
 * and writes the flag for whichever trade side the shared context reports at the moment of each
 * call.
 */
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using SpreadLeg = QUAREVIA.Trading.Parameters.Spread.Leg;
using AggregationLeg = QUAREVIA.Trading.Parameters.Aggregation.Leg;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters
{
	internal static class RowPresenterIsShortSale
	{
		public static RowPresenterBool<SpreadLeg> CreateForSpread(ISpreadContext context)
		{
			return new RowPresenterBool<SpreadLeg>(createShortSellLegRow(), new ParamAccessorSpreadIsShortSale());
		}

		public static RowPresenterBool<AggregationLeg> CreateForAggr(IAggregationUIContext context)
		{
			return new RowPresenterBool<AggregationLeg>(createShortSellLegRow(), new ParamAccessorAggrIsShortSale(context));
		}

		private static Row createShortSellLegRow()
		{
			var row = RowBuilder.CreatePropertyGridRow("Short", new CheckBoxCellFactory());
			row.Tooltip = "Place a short sale order when the leg is sold.";
			return row;
		}

		private class ParamAccessorSpreadIsShortSale : ParameterAccessorSpread<bool>
		{
			public override bool GetValue(SpreadLeg leg)
			{
				return leg.IsShortSale;
			}

			public override void SetValue(SpreadLeg leg, bool value)
			{
				leg.IsShortSale = value;
			}

			public override string ParameterName => "IsShortSale";

			public override ParameterStateModifier GetState(SpreadLeg leg)
			{
				// Returns Disabled rather than Invisible, so the cell stays in the grid for a
				// non-shortable leg.
				return leg.IsShortable ? ParameterStateModifier.No : ParameterStateModifier.Disabled;
			}

			/// <summary>
			/// Lists "IsShortable", the leg property that GetState reads.
			/// </summary>
			public override System.Collections.Generic.IList<string> StateParameterNames => new[] { "IsShortable" };
		}

		private class ParamAccessorAggrIsShortSale : ParameterAccessorAggr<bool>
		{
			private readonly IAggregationUIContext _uiContext;

			public ParamAccessorAggrIsShortSale(IAggregationUIContext uiContext)
			{
				_uiContext = uiContext;
			}

			public override bool GetValue(AggregationLeg leg)
			{
				// The trade side is read from the context on every call, so switching sides
				// changes which flag the same leg shows and edits.
				return leg.GetIsShortSale(_uiContext.TradeSide);
			}

			public override void SetValue(AggregationLeg leg, bool value)
			{
				leg.SetIsShortSale(_uiContext.TradeSide, value);
			}

			public override string ParameterName => "IsShortSale";

			public override ParameterStateModifier GetState(AggregationLeg leg)
			{
				return leg.GetIsShortable(_uiContext.TradeSide) ? ParameterStateModifier.No : ParameterStateModifier.Disabled;
			}

			public override System.Collections.Generic.IList<string> StateParameterNames => new[] { "IsShortable" };
		}
	}
}
