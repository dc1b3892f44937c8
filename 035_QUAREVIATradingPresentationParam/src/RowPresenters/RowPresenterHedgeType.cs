/*
 * Builds a three-choice "Hedge type" radio row and wraps it in an enum presenter, either for
 * spread legs or for aggregation legs read on the context's trade side. Both factories share the
 * row layout. Both also hook the presenter's AfterSetModel so that the whole group is hidden when
 * no leg in the model carries a hedge type.
 */
using System;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Trading.Parameters;
using Aggregation = QUAREVIA.Trading.Parameters.Aggregation;
using QUAREVIA.Trading.Parameters.Spread;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters
{
    internal static class RowPresenterHedgeType
    {
        public static RowPresenterEnum<Leg> CreateForSpread(ISpreadContext context)
        {
            var accessor = new ParamAccessorSpreadHedgeType();

            var presenter = new RowPresenterEnum<Leg>(createHedgeTypeRow(), accessor);
            // The visibility check runs after each model assignment; the lambda captures the
            // presenter and accessor so it can re-read every leg.
            presenter.AfterSetModel += (e, y) => updateRowVisible(presenter, accessor);
            return presenter;
        }

        public static RowPresenterEnum<Aggregation.Leg> CreateForAggr(IAggregationUIContext context)
        {
            var accessor = new ParamAccessorAggrHedgeType(context);

            var presenter = new RowPresenterEnum<Aggregation.Leg>(createHedgeTypeRow(), accessor);
            presenter.AfterSetModel += (e, y) => updateRowVisible(presenter, accessor);
            return presenter;
        }

        private static RadioButtonRowController createHedgeTypeRow()
        {
            var row = RowBuilder.CreatePropertyGridRadioGroup("Hedge type",
                new[] { "  Speculation", "  Arbitrage", "  Hedge" },
                new object[] { HedgeType.Speculation, HedgeType.Arbitrage, HedgeType.Hedge },
                false);
            SymbolModelPresenter.SetBackgroundColor(row.ChildRows, SymbolModelPresenter.Level3Color);
            return new RadioButtonRowController(row);
        }

        /// <summary>
        /// The row is visible when at least one leg's state is not Invisible. For example, two
        /// legs, one with the default hedge type and one set to another value, give true; an empty
        /// model leaves the flag false and hides the row.
        /// </summary>
        private static void updateRowVisible<TLeg>(RowPresenterEnum<TLeg> presenter, ParameterAccessor<Enum, TLeg> accessor)
            where TLeg : LegBase<TLeg>
        {
            var visible = false;
            foreach (var leg in presenter.Model)
            {
                visible |= (accessor.GetState(leg) != ParameterStateModifier.Invisible);
            }
            presenter.RadioGroup.Row.Visible = visible;
        }

        private class ParamAccessorSpreadHedgeType : ParameterAccessorSpread<Enum>
        {
            public override Enum GetValue(Leg leg)
            {
                return leg.HedgeType;
            }

            public override void SetValue(Leg leg, Enum value)
            {
                leg.HedgeType = (HedgeType)value;
            }

            public override string ParameterName
            {
                get { return "HedgeType"; }
            }

            /// <summary>
            /// A leg whose hedge type equals default(HedgeType) counts as having none and is
            /// Invisible; any other value makes the choice editable.
            /// </summary>
            public override ParameterStateModifier GetState(Leg leg)
            {
                if (leg.HedgeType == default(HedgeType))
                {
                    return ParameterStateModifier.Invisible;
                }

                return ParameterStateModifier.No;
            }
        }

        private class ParamAccessorAggrHedgeType : ParameterAccessorAggr<Enum>
        {
            private readonly IAggregationUIContext _uiContext;

            public ParamAccessorAggrHedgeType(IAggregationUIContext uiContext)
            {
                _uiContext = uiContext;
            }

            public override Enum GetValue(Aggregation.Leg leg)
            {
                // The aggregation leg holds one hedge type per trade side, so the side is taken
                // from the UI context on every read and write.
                return leg.GetHedgeType(_uiContext.TradeSide);
            }

            public override void SetValue(Aggregation.Leg leg, Enum value)
            {
                leg.SetHedgeType(_uiContext.TradeSide, (HedgeType)value);
            }

            public override string ParameterName
            {
                get { return "HedgeType"; }
            }

            public override ParameterStateModifier GetState(Aggregation.Leg leg)
            {
                if (leg.GetHedgeType(_uiContext.TradeSide) == default(HedgeType))
                {
                    return ParameterStateModifier.Invisible;
                }

                return ParameterStateModifier.No;
            }
        }
    }
}
