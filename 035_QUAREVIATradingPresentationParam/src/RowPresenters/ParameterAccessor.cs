/*
 * Describes how a row presenter reads and writes one parameter on a leg, finds that leg's column,
 * and reports the cell state and whether the value needs serializing. Two intermediate bases fix
 * the column mapping in both directions. One uses SpreadModelPresenter for spread legs and the
 * other uses AggregationModelPresenter for aggregation legs. Concrete accessors then only supply
 * value access, the parameter name and any state rules.
 */
using System;
using System.Collections.Generic;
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

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters {
	/// <summary>
	/// ParameterName is compared with the property name of leg-change events to decide when a cell
	/// is refreshed, so it must match the model's property name exactly.
	/// </summary>
	internal abstract class ParameterAccessor<T, TLeg> where TLeg : LegBase<TLeg> {
		#region public methods

		public abstract T GetValue(TLeg leg);

		public abstract void SetValue(TLeg leg, T value);

		public abstract string ParameterName {
			get;
		}

		public abstract int GetColumnIndex(TLeg leg);

		public abstract TLeg GetLeg(LegCollectionBase<TLeg> legs, int colIndex);

		/// <summary>
		/// By default cells stay enabled and visible; override this together with
		/// StateParameterNames so presenters know which property changes must re-evaluate the
		/// state.
		/// </summary>
		public virtual ParameterStateModifier GetState(TLeg leg) {
			return ParameterStateModifier.No;
		}

		/// <summary>
		/// Returns a new empty list on each read, so by default no property change triggers a state
		/// refresh.
		/// </summary>
		public virtual IList<String> StateParameterNames {
			get { return new List<string>(); }
		}

		/// <summary>
		/// Defaults to false, so a presenter using this accessor reports nothing to serialize
		/// unless a subclass overrides it.
		/// </summary>
		public virtual bool ShouldSerializeValue(TLeg leg) {
			return false;
		}

		#endregion
	}

	internal abstract class ParameterAccessorSpread<T> : ParameterAccessor<T, Leg> {
		#region implementation

		public override int GetColumnIndex(Leg leg) {
			return SpreadModelPresenter.GetColumnIndex(leg);
		}

		public override Leg GetLeg(LegCollectionBase<Leg> legs, int colIndex) {
			return SpreadModelPresenter.GetLeg(legs, colIndex);
		}

		#endregion
	}

	internal abstract class ParameterAccessorAggr<T> : ParameterAccessor<T, QUAREVIA.Trading.Parameters.Aggregation.Leg> {
		#region implementation

		public override int GetColumnIndex(QUAREVIA.Trading.Parameters.Aggregation.Leg leg) {
			return AggregationModelPresenter.GetColumnIndex(leg);
		}

		public override QUAREVIA.Trading.Parameters.Aggregation.Leg GetLeg(LegCollectionBase<QUAREVIA.Trading.Parameters.Aggregation.Leg> legs, int colIndex) {
			return AggregationModelPresenter.GetLeg(legs, colIndex);
		}

		#endregion
	}
}
