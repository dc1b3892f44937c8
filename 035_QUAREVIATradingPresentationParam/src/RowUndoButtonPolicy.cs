/*
 * Adds a "Reset" button to a group row and turns a click into an UndoRequested event. The button
 * is enabled only while the group row is dirty. It is synced once when the group row is attached
 * and again on every IsDirtyChanged.
 */
using System;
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

namespace QUAREVIA.Trading.Presentation.Parameters {
	#region RowUndoButtonPolicy

	internal sealed class RowUndoButtonPolicy : GroupRowButtonPolicy {
		#region fields

		private const string UNDO_BUTTON_CAPTION = "Reset";

		#endregion

		#region public methods

		public RowUndoButtonPolicy()
			: base(UNDO_BUTTON_CAPTION) {
		}

		#endregion

		#region public events

		public event EventHandler UndoRequested;

		#endregion

		#region overrides

		/// <summary>
		/// The base call runs first, so GroupRow refers to the newly attached row before its dirty
		/// state is read.
		/// </summary>
		protected override void SetGroupGow(GroupRowBase groupRowBase) {
			base.SetGroupGow(groupRowBase);
			// Initial sync, without which the button would keep its previous enabled state until
			// the first dirty change.
			Button.Enabled = GroupRow.IsDirty;
			GroupRow.IsDirtyChanged += onGroupRowDirtyChanged;
		}

		protected override void OnButtonClick(object sender, System.EventArgs e) {
			// The base click handling completes before listeners receive the undo request.
			base.OnButtonClick(sender, e);
			QUAREVIA.Framework.Core.Utility.EventsHelper.InvokeEventHandler(UndoRequested, this, System.EventArgs.Empty);
		}

		#endregion

		#region private methods

		private void onGroupRowDirtyChanged(object sender, System.EventArgs e) {
			Button.Enabled = GroupRow.IsDirty;
		}

		#endregion
	}

	#endregion
}
