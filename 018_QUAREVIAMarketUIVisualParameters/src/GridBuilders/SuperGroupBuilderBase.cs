/*
 * Adds a header row with an activity check box and an optional reset button on top of the rows
 * built by the base group builder. InitializeGridRows creates the policies and wraps them in a
 * SuperGroupRow, and DestroyGridRows removes tooltips and unhooks handlers before dropping those
 * references. Attaching data sets row visibility, check state and reset-button enablement. A data
 * change checks the box and activates the data unless CancelNextOneDataAutoActivation was called
 * just before, and the flag is re-armed after every attach or change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.UI.VisualParameters.Common;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Utility.Extensions;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
    using VisualParameters = QUAREVIA.Market.Service.VisualParametersContract.VisualParameters;

	public abstract class SuperGroupBuilderBase<TData, TMetadata, TMetadaEnum> : GroupBuilderBase<TData, TMetadata, TMetadaEnum>
		where TData : VisualParametersGroupBase, new()
		where TMetadata : class, IVisualParametersGroupMetadata<TData, TMetadaEnum>
	{
		/// <summary>
		/// Set only between InitializeGridRows and DestroyGridRows, and null outside that span.
		/// </summary>
		private SuperGroupRow _groupRow;

		private readonly bool _isResetSupported;

		private GroupRowCheckPolicy _groupRowCheckBoxPolicy;
		private GroupRowButtonPolicy _groupRowResetButtonPolicy;


		protected SuperGroupBuilderBase(bool isResetSupported)
		{
			_isResetSupported = isResetSupported;
			// Starts enabled, so the first edit of inactive data activates the group.
			IsDataAutoActivationEnabled = true;
		}

		protected SuperGroupBuilderBase()
			: this(true)
		{
		}


		protected SuperGroupRow GroupRow
		{
			[DebuggerStepThrough]
			get { return _groupRow; }
		}

		protected bool IsDataAutoActivationEnabled { get; private set; }


		protected override void ProcessColorsConflict(ICollection<Color> duplicatedColors)
		{
			// While IsDataApplied is false the base receives an empty set, so no duplicated colors
			// are reported for this group.
			var resultDuplicatedColors = !IsDataApplied
				? new Color[0]
				: duplicatedColors;

			base.ProcessColorsConflict(resultDuplicatedColors);
		}

		protected override VisualParametersGridBulderInfo InitializeGridRows(
			VisualParametersGridBulderInfo parentParentGridBuilderInfo)
		{
			parentParentGridBuilderInfo = base.InitializeGridRows(parentParentGridBuilderInfo);

			var policies = InitializeGroupRowPolicies();
			// The check box policy is always first in the composite, followed by the reset button
			// when it is supported.
			_groupRow = new SuperGroupRow(Metadata.Caption, new GroupRowControlPolicyComposite(policies.ToArray()));
			_groupRow.ContextHelpRequested += groupRowContextHelpRequested;

			return new VisualParametersGridBulderInfo(parentParentGridBuilderInfo, _groupRow);
		}

		protected override void InitializeGridCells(VisualParametersGridBulderInfo parentGridBuilderInfo)
		{
			base.InitializeGridCells(parentGridBuilderInfo);

			updateTooltip();
		}

		protected override void DestroyGridRows()
		{
			base.DestroyGridRows();

			// Runs before _groupRow is cleared because DestroyGroupRowPolicies reaches the grid
			// through _groupRow.Grid.
			DestroyGroupRowPolicies();

			_groupRow.ContextHelpRequested -= groupRowContextHelpRequested;
			_groupRow = null;
		}

		protected override void DoAttachToData(VisualParameters visualParameters)
		{
			base.DoAttachToData(visualParameters);

			_groupRow.Visible = HasData;
			// Maps the data's tri-state ActiveState onto the box, for example null becomes
			// Indeterminate.
			_groupRowCheckBoxPolicy.CheckState = getDataActiveCheckState();

			updateResetButtonState();

			IsDataAutoActivationEnabled = true;
		}

		protected override void OnDataChanged(EventArgs args)
		{
			// The handler is detached while the box is set in code, so
			// groupRowCheckBoxCheckedChanged does not write ActiveState or notify a second change.
			if (IsDataAutoActivationEnabled && (_groupRowCheckBoxPolicy.CheckState != CheckState.Checked))
			{
				_groupRowCheckBoxPolicy.CheckedChanged -= groupRowCheckBoxCheckedChanged;
				_groupRowCheckBoxPolicy.CheckState = CheckState.Checked;
				Data.IsActive = true;
				_groupRowCheckBoxPolicy.CheckedChanged += groupRowCheckBoxCheckedChanged;
			}

			base.OnDataChanged(args);
			updateResetButtonState();

			// Re-arming here makes a cancellation cover only the one change that follows it.
			IsDataAutoActivationEnabled = true;
		}


		protected virtual List<GroupRowControlPolicyBase> InitializeGroupRowPolicies()
		{
			var result = new List<GroupRowControlPolicyBase>();


			_groupRowCheckBoxPolicy = new GroupRowCheckPolicy();
			_groupRowCheckBoxPolicy.CheckedChanged += groupRowCheckBoxCheckedChanged;
			result.Add(_groupRowCheckBoxPolicy);

			//create reset button only if supports
			if (_isResetSupported)
			{
				_groupRowResetButtonPolicy = new GroupRowButtonPolicy(Metadata.ResetButtonMetadata.Caption);
				_groupRowResetButtonPolicy.ButtonClicked += groupRowResetButtonClicked;
				result.Add(_groupRowResetButtonPolicy);
			}

			return result;
		}

		protected override void DoGridFontChanged()
		{
			base.DoGridFontChanged();
			updateTooltip();
		}

		protected virtual void DestroyGroupRowPolicies()
		{
			// Tooltips set by updateTooltip are removed before the policy references are dropped.
			_groupRow.Grid.RemoveToolTip(_groupRowCheckBoxPolicy.CheckBox);
			_groupRowCheckBoxPolicy.CheckedChanged -= groupRowCheckBoxCheckedChanged;
			_groupRowCheckBoxPolicy = null;

			// The reset policy exists only when reset is supported, so the same flag guards its
			// teardown.
			if (_isResetSupported)
			{
				_groupRow.Grid.RemoveToolTip(_groupRowResetButtonPolicy.Button);
				_groupRowResetButtonPolicy.ButtonClicked -= groupRowResetButtonClicked;
				_groupRowResetButtonPolicy = null;
			}
		}

		protected void CancelNextOneDataAutoActivation()
		{
			IsDataAutoActivationEnabled = false;
		}


		/// <summary>
		/// No data or ActiveState false gives Unchecked, null gives Indeterminate, and true gives
		/// Checked.
		/// </summary>
		private CheckState getDataActiveCheckState()
		{
			if (!HasData)
				return CheckState.Unchecked;

			if (!Data.ActiveState.HasValue)
				return CheckState.Indeterminate;

			if (Data.ActiveState == false)
				return CheckState.Unchecked;

			return CheckState.Checked;
		}

		private void updateTooltip()
		{
			_groupRow.Grid.SetToolTip(_groupRowCheckBoxPolicy.CheckBox, Metadata.ToolTip);

			// When reset is not supported there is no button to attach a tooltip to.
			if (_groupRowResetButtonPolicy == null) return;

			_groupRow.Grid.SetToolTip(_groupRowResetButtonPolicy.Button, Metadata.ResetButtonMetadata.ToolTip);
		}

		private void groupRowResetButtonClicked(object sender, EventArgs args)
		{
			if (!HasDataAndMetadata)
				return;

			ResetData();

			// If the grid refresh leads to a data change, this stops the reset from re-checking
			// the group.
			CancelNextOneDataAutoActivation();
			UpdateGridFromData(true);
		}

		private void updateResetButtonState()
		{
			if (_isResetSupported)
				_groupRowResetButtonPolicy.IsButtonEnabled = CanResetData;
		}

		private void groupRowCheckBoxCheckedChanged(object sender, EventArgs args)
		{
			if (!HasData)
				return;

			// Indeterminate maps to null, Checked to true and Unchecked to false.
			Data.ActiveState = _groupRowCheckBoxPolicy.CheckState == CheckState.Indeterminate
				? default(bool?)
				: (_groupRowCheckBoxPolicy.CheckState == CheckState.Checked);

			// Without this, a resulting OnDataChanged would force the box back to Checked right
			// after the user cleared it.
			CancelNextOneDataAutoActivation();
            NotifyDataChanged(false);
		}

		private void groupRowContextHelpRequested(object sender, EventArgs e)
		{
			if (!HasMetadata)
				return;

			int? helpId = Metadata.HelpId;
			// A missing topic is logged and no help event is raised.
			if (helpId == null)
			{
				Log.Error("[GroupBuilderBase.groupRowContextHelpRequested]: help is requested for context without topic identifier!");
				return;
			}

			OnContextHelpRequested(new DataEventArgs<int>(helpId.Value));
		}
	}
}
