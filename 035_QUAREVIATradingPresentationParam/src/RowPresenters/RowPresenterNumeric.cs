using System;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Trading.Parameters;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters
{
    /// <summary> Provides integration between a <see cref="Row"/> and a <see cref="LegCollectionBase{TLeg}"/> model that has
    /// a numeric type parameter. </summary>
    internal sealed class RowPresenterNumeric<T, TLeg> : IRowPresenter<TLeg>
        where T : IEquatable<T>
        where TLeg : LegBase<TLeg>
    {
        private readonly IColumnNumericFormatter<T> _formatter;
        private readonly ParameterAccessor<T, TLeg> _accessor;
        private LegCollectionBase<TLeg> _model;


        /// <summary>Gets the row controlled by this class.</summary>
        public Row Row { get; private set; }

        /// <summary>Gets or Sets is row hidden when model do not contains parameters.</summary>
        public bool HidesEmpty { get; set; }

        /// <summary>Initializes a new instance of the RowPresenterNumeric class.</summary>
        /// <param name="formatter">The <see cref="IColumnNumericFormatter{T}"/>.</param>
        /// <param name="row">The <see cref="Row"/> to be controlled by the presenter.</param>
        /// <param name="accessor">The <see cref="ParameterAccessor{T, TLeg}"/> to be used to get and set parameters.</param>
        /// <exception cref="ArgumentNullException">Value of <paramref name="formatter"/>, <paramref name="row"/> or
        /// <paramref name="accessor"/> is null reference.</exception>
        public RowPresenterNumeric(
			IColumnNumericFormatter<T> formatter,
			Row row, ParameterAccessor<T, TLeg> accessor)
        {
            _formatter = formatter.EnsureArgumentNotNull();
            _accessor = accessor.EnsureArgumentNotNull();
            Row = row.EnsureArgumentNotNull();
        }

        /// <summary>Returns true if some row cells you control have data to serialize.</summary>
        public bool ShouldSerializeValues()
        {
            // With no model assigned, nothing is reported for serialization.
            return _model != null && _model.Any(leg => _accessor.ShouldSerializeValue(leg));
        }

        /// <summary>Assigns a model to the presenter.</summary>
        public void SetModel(LegCollectionBase<TLeg> model)
        {
            _model = model.EnsureArgumentNotNull();
            foreach (var leg in _model)
            {
                // Each leg writes into its own column, so the model's legs must map onto existing
                // cells of the row.
                var colIndex = _accessor.GetColumnIndex(leg);
                Row.Cells[colIndex].Value = _formatter.Format(colIndex, _accessor.GetValue(leg));
                updateCellState(leg);
            }
            // Visibility is computed only after every cell state has been set, because it reads
            // the cells' Visible flags.
            updateRowVisible();
        }

        /// <summary>Subscribes to model changes.</summary>
        public void SubscribeToModel()
        {
            if (_model != null)
                _model.LegChanged += handleModelChanged;
        }

        /// <summary>Unsubscribe from model changes.</summary>
        public void UnsubscribeFromModel()
        {
            if (_model != null)
                _model.LegChanged -= handleModelChanged;
        }

        /// <summary>
        /// Occurs when changes made in the view are available, but not
        /// still not appear in model, they appear as soon as the user finishes their editing.
        /// </summary>
        public event EventHandler ChangesAvailable;

        /// <summary>Subscribes to view changes.</summary>
        public void SubscribeToView()
        {
            Row.CellValueChanging += handleChangesAvailable;
            Row.CellValueChanged += handleViewChanged;
            Row.CellMouseWheel += handleMouseWheel;
        }

        /// <summary>Unsubscribes from view changes.</summary>
        public void UnsubscribeFromView()
        {
            Row.CellValueChanging -= handleChangesAvailable;
            Row.CellValueChanged -= handleViewChanged;
            Row.CellMouseWheel -= handleMouseWheel;
        }

        private void handleChangesAvailable(object sender, CellValueChangingEventArgs e)
        {
            EventsHelper.InvokeEventHandler(ChangesAvailable, this, e);
        }

        private void handleMouseWheel(object sender, CellMouseWheelEventArgs args)
        {
            if (_model != null)
            {
                var leg = _accessor.GetLeg(_model, args.ColumnIndex);
                // Only the sign of the wheel delta is used, so a fast scroll still moves by a
                // single step.
                var value = _formatter.Increment(args.ColumnIndex, _accessor.GetValue(leg), Math.Sign(args.Delta));
                _accessor.SetValue(leg, value);
                args.Handled = true;
            }
        }

        private void handleViewChanged(object sender, CellValueChangedEventArgs args)
        {
            if (_model == null)
                return;

            var text = (string)args.CellValue;
            var leg = _accessor.GetLeg(_model, args.ColumnIndex);

            T value;
            var isValueValid = _formatter.TryParse(args.ColumnIndex, text, out value);
            if (isValueValid)
            {
                // The leg setter may adjust or reject the value, so the model is read back below
                // rather than trusting what was parsed.
                _accessor.SetValue(leg, value);
            }

            // The cell is rewritten from the model when the input was invalid or the model holds a
            // different value, so the text always matches the stored value.
            if (!isValueValid || !_accessor.GetValue(leg).Equals(value))
            {
                Row.Cells[args.ColumnIndex].Value = _formatter.Format(args.ColumnIndex, _accessor.GetValue(leg));
            }
        }

        private void handleModelChanged(object sender, LegChangedEventArgs<TLeg> args)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(args, "leg");

            var colIndex = _accessor.GetColumnIndex(args.Leg);
            // A change to the edited parameter refreshes only that leg's cell.
            if (args.PropertyName == _accessor.ParameterName)
            {
                Row.Cells[colIndex].Value = _formatter.Format(colIndex, _accessor.GetValue(args.Leg));
            }

            // A change to a property that drives state refreshes every leg, because row visibility
            // depends on all of them.
            if (_accessor.StateParameterNames.Contains(args.PropertyName))
            {
                foreach (var leg in _model)
                {
                    updateCellState(leg);
                }
                updateRowVisible();
            }
        }

        private void updateCellState(TLeg leg)
        {
            var cell = (QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells.ControlHostCell)Row.Cells[_accessor.GetColumnIndex(leg)];
            cell.Enabled = (_accessor.GetState(leg) != ParameterStateModifier.Disabled);
            cell.Visible = (_accessor.GetState(leg) != ParameterStateModifier.Invisible);
        }

        private void updateRowVisible()
        {
            if (HidesEmpty)
            {
                // This reads _model without a null check, so it relies on SetModel having assigned
                // a model first.
                Row.Visible = _model.Any(leg => Row.Cells[_accessor.GetColumnIndex(leg)].Visible);
            }
        }
    }
}
