/*
 * Presents a leg's iceberg visible size as one row that holds both a "%"/"Lots" radio choice and
 * per-leg text cells for the amount. Two presenters share that row, an enum presenter for the unit
 * and a decimal presenter for the size, joined in a container exposed as Presenter. Every accessor
 * and the formatter read the aggregation leg on the context's current trade side. The formatter
 * switches between percent and lot formatting per column from that leg's unit flag.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Trading.Parameters.Aggregation;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters
{
    internal sealed class RowPresenterIcbgVisibleSize
    {
        private readonly RowPresenterEnum<Leg> _icbgVisibleSizeType;

        public RowPresenterIcbgVisibleSize(IAggregationUIContext context)
        {
            context.VerifyArgumentNotNull("context");

            // One formatter instance serves both the displayed text and the validator, so parsing
            // and display follow the same unit rules.
            IcbgVisibleSizeFormatter formatter = new IcbgVisibleSizeFormatter(context);

            // Each text cell gets its own validator built with its column index, so validation can
            // depend on that column's leg.
            var cellFactory = new TextEditCellFactory((textBox, columnIndex) => textBox.TextValidator = new VolumeValidator(formatter, context.Numeric, columnIndex));

            var row = RowBuilder.CreatePropertyGridRadioRow("ICBG Visible Size", cellFactory, false,
                new[] { "%", "Lots" },
                new System.Enum[] { ValueType.Percent, ValueType.Lots },
                false);
            SymbolModelPresenter.SetBackgroundColor(row.ChildRows, SymbolModelPresenter.Level3Color);

            _icbgVisibleSizeType = new RowPresenterEnum<Leg>(
                new RadioButtonRowController(row),
                new ParamAccessorIcbgVisibleSizeType(context));

            // The radio row is reused as the numeric presenter's row, so the unit choice and the
            // size cells live on one row.
            var icbgVisibleSize = new RowPresenterNumeric<decimal, Leg>(
               formatter, row, new ParamAccessorIcbgVisibleSize(context));
            // With HidesEmpty set, the row hides when no leg's cell is visible, that is, when no
            // leg uses iceberg orders on this trade side.
            icbgVisibleSize.HidesEmpty = true;

            row.BackColor = SymbolModelPresenter.Level3Color;
            SymbolModelPresenter.SetBackgroundColor(row.ChildRows, SymbolModelPresenter.Level4Color);

            // Lifecycle calls on Presenter reach the unit presenter first, then the size
            // presenter.
            Presenter = new RowPresenterContainer<Leg>(_icbgVisibleSizeType, icbgVisibleSize);
        }

        public RadioButtonRowController RadioGroup
        {
            get { return _icbgVisibleSizeType.RadioGroup; }
        }

        public IRowPresenter<Leg> Presenter { get; private set; }

        #region Nested types

        private class ParamAccessorIcbgVisibleSize : ParameterAccessorAggr<decimal>
        {
            private IAggregationUIContext _context;

            public ParamAccessorIcbgVisibleSize(IAggregationUIContext context)
            {
                _context = context;
            }

            public override decimal GetValue(Leg leg)
            {
                return leg.GetIcebergVisibleSize(_context.TradeSide);
            }

            public override void SetValue(Leg leg, decimal value)
            {
                leg.SetIcebergVisibleSize(_context.TradeSide, value);
            }

            public override string ParameterName
            {
                get { return "IcebergVisibleSize"; }
            }

            /// <summary>
            /// Cells are visible only for legs that use iceberg orders on the current side, and the
            /// size is never disabled. StateParameterNames makes the numeric presenter refresh this
            /// state when UseIcebergOrders changes.
            /// </summary>
            public override ParameterStateModifier GetState(Leg leg)
            {
                if (!leg.GetUseIcebergOrders(_context.TradeSide))
                {
                    return ParameterStateModifier.Invisible;
                }

                return ParameterStateModifier.No;
            }

            public override IList<string> StateParameterNames
            {
                get { return new[] { "UseIcebergOrders" }; }
            }

            public override bool ShouldSerializeValue(Leg leg)
            {
                return leg.ShouldSerializeIcebergVisibleSize(_context.TradeSide);
            }
        }

        private class ParamAccessorIcbgVisibleSizeType : ParameterAccessorAggr<System.Enum>
        {
            private IAggregationUIContext _context;

            public ParamAccessorIcbgVisibleSizeType(IAggregationUIContext context)
            {
                _context = context;
            }

            public override System.Enum GetValue(Leg leg)
            {
                // Maps the leg's flag to the enum, true to Percent and false to Lots. SetValue
                // maps back, treating any value other than Percent as lots.
                return leg.GetIcebergOrderUnitIsPercent(_context.TradeSide) ?
                    ValueType.Percent : ValueType.Lots;
            }

            public override void SetValue(Leg leg, System.Enum value)
            {
                leg.SetIcebergOrderUnitIsPercent(_context.TradeSide, (ValueType)value == ValueType.Percent);
            }

            public override string ParameterName
            {
                get { return "IcebergOrderUnit"; }
            }

            public override ParameterStateModifier GetState(Leg leg)
            {
                if (!leg.GetUseIcebergOrders(_context.TradeSide))
                {
                    return ParameterStateModifier.Invisible;
                }

                return ParameterStateModifier.No;
            }

            public override IList<string> StateParameterNames
            {
                get { return new[] { "UseIcebergOrders" }; }
            }

            public override bool ShouldSerializeValue(Leg leg)
            {
                return leg.ShouldSerializeIcebergOrdersUnit(_context.TradeSide);
            }
        }

        internal enum ValueType
        {
            Lots,
            Percent
        }

        private class IcbgVisibleSizeFormatter : IColumnNumericFormatter<decimal>
        {
            private readonly IAggregationUIContext _context;

            public IcbgVisibleSizeFormatter(IAggregationUIContext context)
            {
                _context = context;
            }

            /// <summary>
            /// Lot amounts go through the context's per-column formatting; percentages are
            /// truncated to an int first, so 12.7 shows as 12.
            /// </summary>
            public string Format(int colIndex, decimal volume)
            {
                if (!_context.GetLeg(colIndex).GetIcebergOrderUnitIsPercent(_context.TradeSide))
                    return _context.Format(colIndex, volume);
                else
                    return _context.Numeric.Format((int)volume);
            }

            /// <summary>
            /// In percent mode only whole numbers parse. The integer result is copied into volume
            /// whether or not parsing succeeded, and the return flag tells the caller whether to
            /// use it.
            /// </summary>
            public bool TryParse(int colIndex, string volumeString, out decimal volume)
            {
                if (!_context.GetLeg(colIndex).GetIcebergOrderUnitIsPercent(_context.TradeSide))
                {
                    return _context.TryParse(colIndex, volumeString, out volume);
                }
                else
                {
                    int val = 0;
                    var retVal = _context.Numeric.TryParse(volumeString, out val);
                    volume = val;
                    return retVal;
                }
            }

            public decimal Increment(int colIndex, decimal volume, int increment)
            {
                // In percent mode the mouse-wheel step is added as is, so 10 plus a step of 1
                // gives 11, with no bound applied here; lots step through the context.
                if (!_context.GetLeg(colIndex).GetIcebergOrderUnitIsPercent(_context.TradeSide))
                    return _context.Increment(colIndex, volume, increment);
                else
                    return volume + increment;
            }
        }

        #endregion
    }
}
