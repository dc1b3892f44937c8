/*
 * Builds the decimal "Work Threshold" row for spread or aggregation legs. Each cell is validated
 * by a volume validator built from the context's formatter and numeric helper for that column. The
 * context itself serves as the presenter's formatter. The spread accessor hides the value in some
 * leg states. The aggregation accessor keeps one threshold per trade side, chosen from the context
 * on each call.
 */
using QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using SpreadLeg = QUAREVIA.Trading.Parameters.Spread.Leg;
using AggregationLeg = QUAREVIA.Trading.Parameters.Aggregation.Leg;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters
{
	internal static class RowPresenterWorkThreshold
	{
		public static RowPresenterNumeric<decimal, SpreadLeg> CreateForSpread(ISpreadContext context)
		{
			var row = createRow(context, context.Numeric);
			row.Tooltip = "The working order is sent in if and only if the available quantity \r\nin the monitored market is and remains greater than this value.";
			return new RowPresenterNumeric<decimal, SpreadLeg>(context, row, new ParamAccessorSpreadWorkThreshold(context));
		}

		public static RowPresenterNumeric<decimal, AggregationLeg> CreateForAggr(IAggregationUIContext context)
		{
			return new RowPresenterNumeric<decimal, AggregationLeg>(context, createRow(context, context.Numeric),
				new ParamAccessorAggrWorkThreshold(context));
		}

		private static Row createRow(IColumnNumericFormatter<decimal> formatter, NumericHelper numeric)
		{
			// The validator is built per column, so each column validates against its own leg's
			// formatting.
			TextEditCellFactory cf = new TextEditCellFactory(
				(textBox, columnIndex) => { textBox.TextValidator = new VolumeValidator(formatter, numeric, columnIndex); });
			return RowBuilder.CreatePropertyGridRow("Work Threshold", cf);
		}

		private class ParamAccessorSpreadWorkThreshold : ParameterAccessorSpread<decimal>
		{
			private readonly ISpreadContext _context;

			public ParamAccessorSpreadWorkThreshold(ISpreadContext context)
			{
				_context = context;
			}

			public override decimal GetValue(SpreadLeg leg)
			{
				return leg.WorkingThreshold;
			}

			public override void SetValue(SpreadLeg leg, decimal value)
			{
				leg.WorkingThreshold = value;
			}

			public override string ParameterName => "WorkingThreshold";

			public override ParameterStateModifier GetState(SpreadLeg leg)
			{
				// && binds tighter than ||, so this reads as (Working && HasOnlyOneWorkingLeg) ||
				// Size == 0. For example, the only working leg is Invisible, any leg with Size 0
				// is Invisible, and a non-working leg with Size 5 shows normally.
				return leg.Working && _context.HasOnlyOneWorkingLeg || leg.Size == 0 ?
					ParameterStateModifier.Invisible : ParameterStateModifier.No;
			}

			public override System.Collections.Generic.IList<string> StateParameterNames => new[] { "Working", "Size" };
		}

		private class ParamAccessorAggrWorkThreshold : ParameterAccessorAggr<decimal>
		{
			private readonly IAggregationUIContext _context;

			public ParamAccessorAggrWorkThreshold(IAggregationUIContext context)
			{
				_context = context;
			}

			public override decimal GetValue(AggregationLeg leg)
			{
				// The threshold is stored per trade side, and the side is taken from the context
				// at each call.
				return leg.GetWorkingThreshold(_context.TradeSide);
			}

			public override void SetValue(AggregationLeg leg, decimal value)
			{
				leg.SetWorkingThreshold(_context.TradeSide, value);
			}

			public override string ParameterName => "WorkingThreshold";
		}
	}
}
