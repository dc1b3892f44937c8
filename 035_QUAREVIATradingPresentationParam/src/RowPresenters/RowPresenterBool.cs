/*
 * Binds a row of boolean cells to a leg collection, with one cell per leg located through the
 * accessor's column index. SetModel fills the cells and applies each leg's enabled and visible
 * state. The subscribe methods then keep both sides in step: leg changes rewrite cells, and
 * committed cell edits are written back to the leg through the accessor. Model subscription and
 * the view handler do nothing until SetModel has supplied a model.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Spread;
using QUAREVIA.Trading.ParametersContract;
using QUAREVIA.Trading.Presentation.Parameters.RowPresenters;
using QUAREVIA.Framework.UI.Controls.TextBox;
using QUAREVIA.Trading.Presentation.ParametersContract;
using QUAREVIA.Trading.Parameters.Aggregation;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters {
	internal sealed class RowPresenterBool<TLeg> : IRowPresenter<TLeg> where TLeg : LegBase<TLeg>
	{
		#region fields

		private readonly ParameterAccessor<bool, TLeg> _accessor;
		/// <summary>
		/// Null until SetModel runs; the handlers and ShouldSerializeValues treat null as no model
		/// bound.
		/// </summary>
		private LegCollectionBase<TLeg> _model;

		#endregion

		#region public methods

		public RowPresenterBool( Row row, ParameterAccessor<bool, TLeg> accessor ) {
			_accessor = accessor.EnsureArgumentNotNull();
			Row = row.EnsureArgumentNotNull();
		}

		#endregion

		#region IRowPresenter<TLeg> members

		public Row Row { get; private set; }

		/// <summary>
		/// When true, the row hides itself whenever no leg's cell is visible; it is only read when
		/// cell states are recomputed, so setting it alone does not change the row.
		/// </summary>
		public bool HidesEmpty { get; set; }

		public bool ShouldSerializeValues() {
			// True when at least one leg has a value to serialize; false with no model or an empty
			// model.
			return _model != null && _model.Any(leg => _accessor.ShouldSerializeValue(leg));
		}

		/// <summary>
		/// Each leg's value and state are applied before the row visibility is recomputed, because
		/// that computation reads the cells' Visible flags.
		/// </summary>
		public void SetModel( LegCollectionBase<TLeg> model ) {
			_model = model.EnsureArgumentNotNull();

			foreach ( TLeg leg in _model ) {
				int legCol = _accessor.GetColumnIndex(leg);
				Row.Cells[legCol].Value = _accessor.GetValue(leg);
				updateCellState(leg);
			}
			updateRowVisible();
		}

		public void SubscribeToModel() {
			if(_model != null) {
				_model.LegChanged += handleModelChanged;
			}
		}

		public void UnsubscribeFromModel() {
			if(_model != null) {
				_model.LegChanged -= handleModelChanged;
			}
		}

		public event EventHandler ChangesAvailable;

		public void SubscribeToView() {
			// The changing event is only forwarded as ChangesAvailable; only the changed event
			// writes into the model.
			Row.CellValueChanging += handleChangesAvailable;
			Row.CellValueChanged += handleViewChanged;
		}

		public void UnsubscribeFromView() {
			Row.CellValueChanging -= handleChangesAvailable;
			Row.CellValueChanged -= handleViewChanged;
		}

		#endregion

		#region private methods

		private void handleChangesAvailable(object sender, CellValueChangingEventArgs e) {
			QUAREVIA.Framework.Core.Utility.EventsHelper.InvokeEventHandler(ChangesAvailable, this, e);
		}

		private void handleViewChanged( object sender, CellValueChangedEventArgs args ) {
			if ( _model == null ) {
				return;
			}
			// The column index is mapped back to its leg, and the cell value is cast to bool, so
			// these cells must carry bool values.
			TLeg leg = _accessor.GetLeg( _model, args.ColumnIndex );
			_accessor.SetValue( leg, (bool) args.CellValue );
		}

		private void handleModelChanged( object sender, LegChangedEventArgs<TLeg> args ) {
			QUAREVIAUtils.VerifyArgumentNotNull( args, "leg" );
			int legCol = _accessor.GetColumnIndex( args.Leg );

			// The value is refreshed only for this parameter. A change to any state-affecting
			// property re-evaluates every leg, because one leg's change can alter the state of the
			// others.
			if ( args.PropertyName == _accessor.ParameterName ) {
				Row.Cells[legCol].Value = _accessor.GetValue( args.Leg );
			}

			if ( _accessor.StateParameterNames.Contains( args.PropertyName ) ) {
				foreach ( TLeg leg in _model ) {
					updateCellState( leg );
				}
				updateRowVisible();
			}
		}

		private void updateCellState(TLeg leg) {
			// Disabled leaves the cell visible but not editable, and Invisible leaves it enabled
			// but hidden. The cell must be a ControlHostCell or the cast throws.
			var cell = (ControlHostCell) Row.Cells[_accessor.GetColumnIndex(leg)];
			cell.Enabled = _accessor.GetState(leg) != ParameterStateModifier.Disabled;
			cell.Visible = _accessor.GetState(leg) != ParameterStateModifier.Invisible;
		}


		private void updateRowVisible() {
			if ( HidesEmpty ) {
				// Shown if any leg's cell is visible; a model with no legs hides the row.
				Row.Visible = _model.Any( leg => Row.Cells[ _accessor.GetColumnIndex( leg )].Visible );
			}
		}


		#endregion
	}
}
