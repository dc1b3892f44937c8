/*
 * Builds the spread "Min Size Increment" radio row, where each leg column has a text cell for the
 * amount and a Lots/% choice for its unit. Two presenters share that row: an enum presenter for
 * the unit and a decimal presenter for the amount, combined in one container. A shared formatter
 * checks each leg's percent flag on every call, so switching the unit changes how the same amount
 * is formatted, parsed and stepped. Both parameters are hidden unless the leg is working and has a
 * positive size.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Trading.Parameters.Spread;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters
{
	internal sealed class RowPresenterMinSizeIncrement
	{
		private readonly RowPresenterEnum<Leg> _minSizeIncType;

		public RowPresenterMinSizeIncrement(ISpreadContext context)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(context, "context");

			var formatter = new MinSizeIncFormatter(context);

			// The validator and maximum length are set when a cell is created for a column. The
			// length comes from the digit count of that column's leg volume format.
			var minSizeIncCellFactory = new TextEditCellFactory(
				(textBox, columnIndex) =>
				{
					textBox.TextValidator = new VolumeValidator(formatter, context.Numeric, columnIndex);
					textBox.MaxLength = context.GetLeg(columnIndex).VolumeFormat.DigitsCount;
				});

			var row = RowBuilder.CreatePropertyGridRadioRow(
				"Min Size Increment",
				minSizeIncCellFactory,
				false,
				new[] { "Lots", "%" },
				new Enum[] { MinIncType.Lots, MinIncType.Percent },
				false);

			SymbolModelPresenter.SetBackgroundColor(row.ChildRows, SymbolModelPresenter.Level3Color);
			row.Tooltip = "Place or modify a working order only if the quantity available in the \r\nleaning leg market is at least this amount or increases by at least this amount.";
			row.ChildRows[0].Tooltip = "Use lots or contracts for the required size increase by the leaning leg market.";
			row.ChildRows[1].Tooltip = "Use a percentage for the required size of increase by the leaning leg market.";

			// The enum presenter drives the radio group; the amount presenter below reuses the
			// same row for its text cells.
			_minSizeIncType = new RowPresenterEnum<Leg>(new RadioButtonRowController(row), new ParamAccessorMinSizeIncType());

			var minSizeInc = new RowPresenterNumeric<decimal, Leg>(formatter, row, new ParamAccessorMinSizeInc());

			Presenter = new RowPresenterContainer<Leg>(new IRowPresenter<Leg>[] { _minSizeIncType, minSizeInc });
		}

		public RadioButtonRowController RadioGroup => _minSizeIncType.RadioGroup;

		public IRowPresenter<Leg> Presenter { get; }

		private class ParamAccessorMinSizeInc : ParameterAccessorSpread<decimal>
		{
			public override decimal GetValue(Leg leg)
			{
				return leg.MinSizeIncrement;
			}

			public override void SetValue(Leg leg, decimal value)
			{
				leg.MinSizeIncrement = value;
			}

			public override string ParameterName => "MinSizeIncrement";

			public override ParameterStateModifier GetState(Leg leg)
			{
				// The leg must be working and have a size above zero. For example, Working=true
				// with Size=0 hides the amount.
				return leg.Working && leg.Size > 0 ? ParameterStateModifier.No : ParameterStateModifier.Invisible;
			}

			public override IList<string> StateParameterNames => new[] { "Working", "Size" };

			public override bool ShouldSerializeValue(Leg leg)
			{
				return leg.ShouldSerializeMinSizeIncrement();
			}
		}

		internal enum MinIncType
		{
			Lots,
			Percent
		}

		private class ParamAccessorMinSizeIncType : ParameterAccessorSpread<Enum>
		{
			public override Enum GetValue(Leg leg)
			{
				// Maps the stored flag to the radio choice: true gives Percent and false gives
				// Lots.
				return leg.MinSizeIncrementIsPercent ? MinIncType.Percent : MinIncType.Lots;
			}

			public override void SetValue(Leg leg, Enum value)
			{
				// The value must be a boxed MinIncType, because any other enum type makes the cast
				// throw. Any value other than Percent stores false.
				leg.MinSizeIncrementIsPercent = (MinIncType)value == MinIncType.Percent;
			}

			public override string ParameterName => "MinSizeIncrementIsPercent";

			public override ParameterStateModifier GetState(Leg leg)
			{
				return leg.Working && leg.Size > 0 ? ParameterStateModifier.No : ParameterStateModifier.Invisible;
			}

			public override IList<string> StateParameterNames => new[] { "Working", "Size" };

			public override bool ShouldSerializeValue(Leg leg)
			{
				return leg.ShouldSerializeMinSizeIncrementIsPercent();
			}
		}

		private class MinSizeIncFormatter : IColumnNumericFormatter<decimal>
		{
			private readonly ISpreadContext _context;

			public MinSizeIncFormatter(ISpreadContext context)
			{
				_context = context;
			}

			public string Format(int colIndex, decimal volume)
			{
				// Percent mode formats only the integer part. The cast truncates toward zero, so
				// 12.7 shows as 12. Lot mode uses the context's per-column volume format.
				return _context.GetLeg(colIndex).MinSizeIncrementIsPercent
					? _context.Numeric.Format((int)volume)
					: _context.Format(colIndex, volume);
			}

			public bool TryParse(int colIndex, string volumeString, out decimal volume)
			{
				if (!_context.GetLeg(colIndex).MinSizeIncrementIsPercent)
				{
					return _context.TryParse(colIndex, volumeString, out volume);
				}

				// Percent input is parsed as a whole number and then widened to decimal; for
				// example, "15" gives 15.
				var result = _context.Numeric.TryParse(volumeString, out int number);
				volume = number;

				return result;
			}

			public decimal Increment(int colIndex, decimal volume, int increment)
			{
				// Percent mode steps by plain units, so 10 with +1 gives 11; lot mode hands
				// stepping to the context.
				return _context.GetLeg(colIndex).MinSizeIncrementIsPercent
					? volume + increment
					: _context.Increment(colIndex, volume, increment);
			}
		}
	}
}
