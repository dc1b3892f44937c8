/*
 * Presents a leg's depth-of-market working mode as a four-choice radio group with a "Number of
 * orders" edit row nested inside it. The constructor builds the rows and wraps them in an enum
 * presenter and an integer presenter. Each of the two is bound to the leg through a private
 * accessor. Model and subscription calls are forwarded to both, and their change notifications are
 * re-raised as this presenter's own ChangesAvailable.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Spread;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters
{
    internal sealed class RowPresenterDomUsage : IRowPresenter<Leg>
    {
        private readonly RowPresenterEnum<Leg> _domUsageMode;
        private readonly RowPresenterNumeric<int, Leg> _ordersForDomUsage;

        public RowPresenterDomUsage(ISpreadContext context)
        {
            context.VerifyArgumentNotNull("context");

            // The caption array and the value array are matched by position, so the i-th caption
            // selects the i-th DomUsageMode; reordering one without the other binds captions to
            // the wrong mode.
            var row = RowBuilder.CreatePropertyGridRadioRow("How to work orders considering depth of market",
                NullCellFactory.Instance, true,
                new[]
                {
                    "Work order based on BBA only",
                    "Work up to N orders to get required volume",
                    "Work single order based on best leaning leg price with required volume",
                    "Work single order based on average of leaning leg prices with required volume"
                },
                new object[] { DomUsageMode.TopOnly, DomUsageMode.MultiLevels, DomUsageMode.FullSizeWorstPrice, DomUsageMode.FullSizeAveragePrice },
                false);
            // Tooltips are set by child index before the order-count row is inserted. After the
            // insertion at index 2, the last two radio rows shift to indices 3 and 4, so this
            // block must stay ahead of the insert.
            row.ChildRows[0].Tooltip = "Lean only on volume available at BBA; ignore other levels in DOM.";
            row.ChildRows[1].Tooltip = "Work one order leaning on BBA. If there is remaining size, \r\nwork another order leaning on next DOM level, and so on \r\nuntil order size is reached or maximum number of orders exceeded.\r\nCan’t be combined with Queue Holders.";
            row.ChildRows[2].Tooltip = "Work one order for full size of the spread. Lean on a level that \r\ncould provide full size when combined with previous price levels.";
            row.ChildRows[3].Tooltip = "Work one order for full size of the spread. Lean on average price \r\nof several DOM levels that will provide full size when combined.";
            SymbolModelPresenter.SetBackgroundColor(row.ChildRows, SymbolModelPresenter.Level3Color);

            // The character count of the formatted largest allowed order count is handed, with the
            // unsigned-integer validator, to the edit-cell factory for the new row.
            var maxDigitsInOrdersForDomUsage = context.Numeric.Format(Leg.OrdersForDomUsageMax).Length;
            // The integer presenter's cell edits OrdersForDomUsage. Its accessor enables it only
            // while the multi-level mode is selected, so it greys out when another radio choice is
            // picked.
            _ordersForDomUsage = new RowPresenterNumeric<int, Leg>(
                new IntegerFormatter(context.Numeric),
                RowBuilder.CreatePropertyGridRow("Number of orders", 1,
                    new TextEditCellFactory(context.Numeric.UIntValidator, maxDigitsInOrdersForDomUsage)),
                new ParamAccessorSpreadDomUsage());
            _ordersForDomUsage.Row.Tooltip = "Maximum number of orders.";
            _ordersForDomUsage.Row.BackColor = SymbolModelPresenter.Level4Color;

            // The number of orders is displayed next to the corresponding radio button
            row.ChildRows.Insert(2, _ordersForDomUsage.Row);

            _domUsageMode = new RowPresenterEnum<Leg>(new RadioButtonRowController(row), new ParamAccessorDomUsageMode());
        }

        public void SetModel(LegCollectionBase<Leg> model)
        {
            _domUsageMode.SetModel(model);
            _ordersForDomUsage.SetModel(model);
        }

        /// <summary>
        /// Each call adds handlers, so SubscribeToView and UnsubscribeFromView must be called in
        /// pairs. A second subscribe without an unsubscribe would raise ChangesAvailable twice for
        /// one edit.
        /// </summary>
        public void SubscribeToView()
        {
            _domUsageMode.SubscribeToView();
            _domUsageMode.ChangesAvailable += handleChangesAvailable;
            _ordersForDomUsage.SubscribeToView();
            _ordersForDomUsage.ChangesAvailable += handleChangesAvailable;
        }

        public void UnsubscribeFromView()
        {
            _domUsageMode.UnsubscribeFromView();
            _domUsageMode.ChangesAvailable -= handleChangesAvailable;
            _ordersForDomUsage.UnsubscribeFromView();
            _ordersForDomUsage.ChangesAvailable -= handleChangesAvailable;
        }

        public void SubscribeToModel()
        {
            _domUsageMode.SubscribeToModel();
            _ordersForDomUsage.SubscribeToModel();
        }

        public void UnsubscribeFromModel()
        {
            _domUsageMode.UnsubscribeFromModel();
            _ordersForDomUsage.UnsubscribeFromModel();
        }

        /// <summary>
        /// Always reports nothing to serialize, whatever values the legs hold.
        /// </summary>
        public bool ShouldSerializeValues()
        {
            return false;
        }

        public event System.EventHandler ChangesAvailable;

        public RadioButtonRowController RadioGroup
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _domUsageMode.RadioGroup; }
        }

        private void handleChangesAvailable(object sender, System.EventArgs e)
        {
            EventsHelper.InvokeEventHandler(ChangesAvailable, this, e);
        }

        private class ParamAccessorSpreadDomUsage : ParameterAccessorSpread<int>
        {
            public override int GetValue(Leg leg)
            {
                return (int)leg.OrdersForDomUsage;
            }

            public override void SetValue(Leg leg, int value)
            {
                leg.OrdersForDomUsage = (uint)value;
            }

            public override string ParameterName
            {
                get { return "OrdersForDomUsage"; }
            }

            /// <summary>
            /// There are three outcomes: a leg that is not working gives Invisible, a working leg
            /// in multi-level mode gives No (editable), and a working leg in any other mode gives
            /// Disabled, visible but not editable.
            /// </summary>
            public override ParameterStateModifier GetState(Leg leg)
            {
                if (!leg.Working)
                {
                    return ParameterStateModifier.Invisible;
                }
                return leg.MultiLevelsDomUsage ? ParameterStateModifier.No : ParameterStateModifier.Disabled;
            }

            /// <summary>
            /// RowPresenterNumeric recomputes cell states and row visibility when a leg property
            /// with one of these names changes, so toggling Working or switching the mode updates
            /// the count cell at once.
            /// </summary>
            public override System.Collections.Generic.IList<string> StateParameterNames
            {
                get { return new[] { "Working", "DomUsageMode" }; }
            }
        }

        private class ParamAccessorDomUsageMode : ParameterAccessorSpread<System.Enum>
        {
            public override System.Enum GetValue(Leg leg)
            {
                return leg.DomUsageMode;
            }

            public override void SetValue(Leg leg, System.Enum value)
            {
                leg.DomUsageMode = (DomUsageMode)value;
            }

            public override string ParameterName
            {
                get { return "DomUsageMode"; }
            }

            /// <summary>
            /// The mode is shown only for working legs; unlike the order count it is never
            /// disabled.
            /// </summary>
            public override ParameterStateModifier GetState(Leg leg)
            {
                return leg.Working ? ParameterStateModifier.No : ParameterStateModifier.Invisible;
            }

            public override System.Collections.Generic.IList<string> StateParameterNames
            {
                get { return new[] { "Working" }; }
            }
        }
    }
}
