/*
 * Puts a checkbox on a group row that acts as a one-way undo trigger. When the user unchecks it,
 * the box is disabled and UndoRequested is raised. Setting UndoEnabled from code checks and
 * enables the box, or unchecks and disables it, without raising the event. The checkbox handler is
 * attached when the row is added and detached when it is removed.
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
	#region RowUndoCheckPolicy
	internal sealed class RowUndoCheckPolicy : GroupRowCheckPolicy {
		#region fields

		/// <summary>
		/// True only while the UndoEnabled setter is changing the checkbox, so the handler can tell
		/// those changes apart from user clicks.
		/// </summary>
		private bool _undoEventSuspended;

		#endregion

		#region public properties

		public bool UndoEnabled {
			get { return CheckBox.Checked; }
			set {
				// An unchanged value returns early, leaving both Checked and Enabled untouched.
				if ( UndoEnabled == value ) {
					return;
				}
				_undoEventSuspended = true;
				try {
					CheckBox.Checked = value;
					CheckBox.Enabled = value;
				} finally {
					_undoEventSuspended = false;
				}
			}
		}

		#endregion

		#region public events

		public event EventHandler UndoRequested;

		#endregion

		#region overrides

		protected override void SetGroupGow(GroupRowBase groupRowBase) {
			base.SetGroupGow(groupRowBase);
			// Enabled mirrors Checked, so an unchecked box stays locked until code sets
			// UndoEnabled to true.
			CheckBox.Enabled = UndoEnabled;
		}

		protected override void OnRowAdded() {
			base.OnRowAdded();
			CheckBox.CheckedChanged += onCheckBoxCheckedChanged;
		}

		protected override void OnRowRemoved() {
			CheckBox.CheckedChanged -= onCheckBoxCheckedChanged;
			base.OnRowRemoved();
		}


		#endregion

		#region event handlers

		private void onCheckBoxCheckedChanged(object sender, System.EventArgs e) {
			// Checking the box does nothing; only a user uncheck counts. Example: after
			// UndoEnabled is set to true, a click makes Checked false while the flag is false, so
			// the box is disabled and the event fires.
			if ( _undoEventSuspended || CheckBox.Checked ) {
				return;
			}
			// Disabled before the event is raised, so no second request can come from the box
			// until UndoEnabled re-enables it.
			CheckBox.Enabled = false;
			QUAREVIA.Framework.Core.Utility.EventsHelper.InvokeEventHandler(UndoRequested, this, System.EventArgs.Empty);
		}

		#endregion
	}
	#endregion
}
