/*
 * Binds a radio-button row to legs for an enum-valued parameter. Each leg's column is a radio
 * group whose selected value mirrors the leg's property. SetModel fills every group, applies its
 * state and then raises AfterSetModel. Leg changes update the groups, and RadioOptionChanged
 * writes the chosen enum back to the leg and is also forwarded as ChangesAvailable. Unlike the
 * boolean presenter, only per-group enabled and visible flags change; the row's own visibility is
 * left alone.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Spread;
using QUAREVIA.Trading.ParametersContract;
using QUAREVIA.Trading.Presentation.Parameters.RowPresenters;
using QUAREVIA.Framework.UI.Controls.TextBox;
using QUAREVIA.Trading.Presentation.ParametersContract;
using QUAREVIA.Trading.Parameters.Aggregation;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters {
	internal sealed class RowPresenterEnum<TLeg> : IRowPresenter<TLeg> where TLeg : LegBase<TLeg> {
		#region fields

		private readonly ParameterAccessor<Enum, TLeg> _accessor;

		#endregion

		#region public properties

		/// <summary>
		/// Null until SetModel runs; model subscription and the radio handler skip work while it is
		/// null.
		/// </summary>
		public LegCollectionBase<TLeg> Model { get; private set; }

		public RadioButtonRowController RadioGroup { get; private set; }

		#endregion

		#region public methods

		public RowPresenterEnum ( RadioButtonRowController group, ParameterAccessor<Enum, TLeg> accessor ) {
			_accessor = accessor.EnsureArgumentNotNull();
			RadioGroup = group;
		}

		#endregion

		#region IRowPresenter<TLeg> members

		/// <summary>
		/// Raised once every group holds its leg's value, so listeners see radio values that
		/// already reflect the new model.
		/// </summary>
		public event EventHandler AfterSetModel;

		public bool ShouldSerializeValues() {
			return this.Model != null && Model.Any(leg => _accessor.ShouldSerializeValue( leg ) );
		}

		public event EventHandler ChangesAvailable;

		public void SetModel( LegCollectionBase<TLeg> model ) {
			this.Model = model.EnsureArgumentNotNull();

			foreach ( TLeg leg in this.Model ) {
				int legCol = _accessor.GetColumnIndex( leg );
				RadioGroup[legCol].Value = _accessor.GetValue( leg );
				updateCellState( leg );
			}
			AfterSetModel?.Invoke(this, System.EventArgs.Empty);
		}

		public void SubscribeToModel() {
			if(Model != null) {
				Model.LegChanged += handleModelLegChanged;
			}
		}

		public void SubscribeToView() {
			// Both handlers listen to the same event and run in subscription order: the leg is
			// written first, then ChangesAvailable is raised.
			RadioGroup.RadioOptionChanged += handleRadioOptionChanged;
			RadioGroup.RadioOptionChanged += handleChangesAvailable;
		}

		public void UnsubscribeFromModel() {
			if(Model != null) {
				Model.LegChanged -= handleModelLegChanged;
			}
		}

		public void UnsubscribeFromView() {
			RadioGroup.RadioOptionChanged -= handleRadioOptionChanged;
			RadioGroup.RadioOptionChanged -= handleChangesAvailable;
		}


		#endregion

		#region implementation

		private void handleRadioOptionChanged( object sender, CellValueChangedEventArgs args ) {
			if ( Model == null ) {
				return;
			}
			TLeg leg = _accessor.GetLeg( Model, args.ColumnIndex );
			// The accessor's SetValue may cast further to its concrete enum type, so the group's
			// option values must be of that type.
			_accessor.SetValue( leg, (Enum) args.CellValue );
		}

		private void handleChangesAvailable( object sender, EventArgs e ) {
			QUAREVIA.Framework.Core.Utility.EventsHelper.InvokeEventHandler(ChangesAvailable, this, e);
		}

		private void handleModelLegChanged( object sender, LegChangedEventArgs<TLeg> args ) {
			QUAREVIAUtils.VerifyArgumentNotNull( args, "leg" );

			if ( args.PropertyName == _accessor.ParameterName ) {
				RadioGroup[ _accessor.GetColumnIndex( args.Leg )].Value = _accessor.GetValue( args.Leg );
			}

			// State-affecting changes re-evaluate every leg, because the rule may depend on more
			// than the leg that changed.
			if ( _accessor.StateParameterNames.Contains( args.PropertyName ) ) {
				foreach ( TLeg leg in Model ) {
					updateCellState( leg );
				}
			}
		}

		private void updateCellState(TLeg leg) {
			// Disabled keeps the group shown but inactive, and Invisible hides it.
			RadioGroup group = RadioGroup[_accessor.GetColumnIndex(leg)];
			group.SetEnabled(_accessor.GetState(leg) != ParameterStateModifier.Disabled);
			group.SetVisible(_accessor.GetState(leg) != ParameterStateModifier.Invisible);
		}

		#endregion
	}
}
