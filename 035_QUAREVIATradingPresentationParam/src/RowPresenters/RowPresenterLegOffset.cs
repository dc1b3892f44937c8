/*
 * Builds the integer "Leg offset" row and binds it to one of three accessors: spread legs,
 * aggregation market-taking offsets, or aggregation market-making offsets. Each factory creates
 * its own row and its own IntegerFormatter from the context's numeric helper. The aggregation
 * accessors keep separate offsets per trade side and read the side from the shared context at each
 * call. Their availability depends on context flags, while the spread accessor hides the row for
 * non-working legs.
 */
using System.Collections.Generic;

using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using SpreadLeg = QUAREVIA.Trading.Parameters.Spread.Leg;
using AggregationLeg = QUAREVIA.Trading.Parameters.Aggregation.Leg;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters
{
	internal static class RowPresenterLegOffset
	{
		public static RowPresenterNumeric<int, SpreadLeg> CreateForSpread(ISpreadContext context)
		{
			return new RowPresenterNumeric<int, SpreadLeg>(new IntegerFormatter(context.Numeric), createLegOffsetRow(context.Numeric), new ParamAccessorSpreadLegOffset());
		}

		public static RowPresenterNumeric<int, AggregationLeg> CreateForAggrMarketTaking(IAggregationUIContext context)
		{
			return new RowPresenterNumeric<int, AggregationLeg>(new IntegerFormatter(context.Numeric), createLegOffsetRow(context.Numeric), new ParamAccessorAggrLegOffsetMarketTaking(context));
		}

		public static RowPresenterNumeric<int, AggregationLeg> CreateForAggrMarketMaking(IAggregationUIContext context)
		{
			return new RowPresenterNumeric<int, AggregationLeg>(new IntegerFormatter(context.Numeric), createLegOffsetRow(context.Numeric), new ParamAccessorAggrLegOffsetMarketMaking(context));
		}

		private static Row createLegOffsetRow(NumericHelper numeric)
		{
			// Each cell validates input with the numeric helper's integer validator, so only whole
			// tick counts are accepted.
			var row = RowBuilder.CreatePropertyGridRow("Leg offset", new TextEditCellFactory(numeric.IntValidator));
			row.Tooltip = "Number of ticks to move leg order from computed price further from market.";
			return row;
		}

		private class ParamAccessorSpreadLegOffset : ParameterAccessorSpread<int>
		{
			public override int GetValue(SpreadLeg leg)
			{
				return leg.LegOffset;
			}

			public override void SetValue(SpreadLeg leg, int value)
			{
				leg.LegOffset = value;
			}

			public override string ParameterName => "LegOffset";

			public override ParameterStateModifier GetState(SpreadLeg leg)
			{
				// The offset is shown only for working legs; a non-working leg's cell is Invisible
				// rather than Disabled.
				return leg.Working ? ParameterStateModifier.No : ParameterStateModifier.Invisible;
			}

			/// <summary>
			/// Lists "Working", the leg property that GetState reads.
			/// </summary>
			public override IList<string> StateParameterNames => new[] { "Working" };
		}

		private class ParamAccessorAggrLegOffsetMarketMaking : ParameterAccessorAggr<int>
		{
			private readonly IAggregationUIContext _uiContext;

			public ParamAccessorAggrLegOffsetMarketMaking(IAggregationUIContext uiContext)
			{
				_uiContext = uiContext;
			}

			public override int GetValue(AggregationLeg leg)
			{
				// The offset is stored per trade side, and the side comes from the context at each
				// call.
				return leg.GetMarketMakingLegOffset(_uiContext.TradeSide);
			}

			public override void SetValue(AggregationLeg leg, int value)
			{
				leg.SetMarketMakingLegOffset(_uiContext.TradeSide, value);
			}

			public override string ParameterName => "MarketMakingLegOffset";

			public override ParameterStateModifier GetState(AggregationLeg leg)
			{
				// The cell is enabled only when market-making mode is on and offsets are enabled.
				// For example, mode on with offsets disabled gives Disabled. This accessor never
				// makes the cell Invisible.
				return _uiContext.IsInMarketMakingMode && _uiContext.ModelEnablements.AreOffsetsEnabled ? ParameterStateModifier.No : ParameterStateModifier.Disabled;
			}

			public override IList<string> StateParameterNames => new[] { "MarketMakingTradingDistribution" };
		}

		private class ParamAccessorAggrLegOffsetMarketTaking : ParameterAccessorAggr<int>
		{
			private readonly IAggregationUIContext _uiContext;

			public ParamAccessorAggrLegOffsetMarketTaking(IAggregationUIContext uiContext)
			{
				_uiContext = uiContext;
			}

			public override int GetValue(AggregationLeg leg)
			{
				return leg.GetMarketTakingLegOffset(_uiContext.TradeSide);
			}

			public override void SetValue(AggregationLeg leg, int value)
			{
				leg.SetMarketTakingLegOffset(_uiContext.TradeSide, value);
			}

			public override ParameterStateModifier GetState(AggregationLeg leg)
			{
				// Unlike the market-making accessor, this one ignores the market-making mode flag
				// and depends only on AreOffsetsEnabled.
				return _uiContext.ModelEnablements.AreOffsetsEnabled ? ParameterStateModifier.No : ParameterStateModifier.Disabled;
			}

			public override string ParameterName => "MarketTakingLegOffset";
		}
	}
}
