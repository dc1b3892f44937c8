/*
 * Carries a replacement spread matrix model and the reason for the change to event handlers;
 * IsRollback is computed from the reason rather than stored.
 */
using System;
using System.Diagnostics;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
	[DebuggerStepThrough]
	public class ModelChangedEventArgs : EventArgs
	{
		public readonly ISpreadMatrixModel Model;
		public readonly ModelChangeReason Reason;
		public bool IsRollback
		{
			get { return Reason == ModelChangeReason.Rollback; }
		}

		/// <summary>
		/// Defaults the reason to Other, so IsRollback reads false for this form.
		/// </summary>
		public ModelChangedEventArgs(ISpreadMatrixModel newModel) : this(newModel, ModelChangeReason.Other)
		{
			Model = newModel;
		}

		public ModelChangedEventArgs(ISpreadMatrixModel newModel, ModelChangeReason reason)
		{
			Model = newModel;
			Reason = reason;
		}
	}
}
