using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ColumnsVisibility;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.HideColumnsDialog
{
	using PortfolioMonitorResources = QUAREVIA.Monitor.Service.Resources.PortfolioMonitor;

	/// <summary>
	/// <see cref="HideColumnsDialog"/> provides means to change visibility for the specified set of columns.
	/// </summary>
	internal sealed partial class HideColumnsDialog : Form, IHideColumnsDialog
	{
		#region Private Fields

		private List<VisibilityData> _visibilityData;

		#endregion

		#region Constructors

		public HideColumnsDialog()
		{
			InitializeComponent();

			Text = PortfolioMonitorResources.HideColumnsDialogCaption;
			_availableColumnsLabel.Text = PortfolioMonitorResources.HideColumnsDialogLabel;
		}

		#endregion

		#region IHideColumnsDialog Members

		/// <summary>
		/// Shows dialog allowing to change visibilities of the specified instances of <see cref="VisibilityData"/>/
		/// </summary>
		/// <param name="visibilityData"><see cref="VisibilityData"/> instances whose visibilities are changed.</param>
		/// <returns><b>True</b> is dialog result is <b>OK</b>, <b>false</b> otherwise.</returns>
		public bool ShowDialog(IEnumerable<VisibilityData> visibilityData)
		{
			Log.Info("[HideColumnsDialog.ShowDialog] Started.");

			// A null argument throws before the list box is touched.
			visibilityData.VerifyArgumentNotNull("visibilityData");
			// The dialog keeps its own list, so later changes to the caller's sequence do not
			// change what is shown. The VisibilityData property returns this list.
			_visibilityData = new List<VisibilityData>(visibilityData);

			// Each entry is added checked when its Visible flag is set.
			fillColumnsListBoxByVisibilityData();

			// Blocks until closed. Only the OK button yields DialogResult.OK. Cancel leaves every
			// Visible flag as it was.
			var result = ShowDialog() == DialogResult.OK;
			if (result)
				updateVisibilityDataFromControl();

			Log.Info("[HideColumnsDialog.ShowDialog] Completed.");
			return result;
		}

		/// <summary>
		/// <see cref="VisibilityData"/> instances which was used in <see cref="ShowDialog"/>.
		/// </summary>
		public IEnumerable<VisibilityData> VisibilityData
		{
			get { return _visibilityData; }
		}

		#endregion

		#region Auxiliary Methods

		/// <summary>
		/// Add all <see cref="VisibilityData"/> instances into <see cref="CheckedListBox"/> so users may change their visibilities.
		/// </summary>
		private void fillColumnsListBoxByVisibilityData()
		{
			_columnsListBox.Items.Clear();
			for (int i = 0; i < _visibilityData.Count; i++)
				_columnsListBox.Items.Add(_visibilityData[i], _visibilityData[i].Visible);
		}

		/// <summary>
		/// Updates instances of <see cref="VisibilityData"/> using values from control.
		/// </summary>
		private void updateVisibilityDataFromControl()
		{
			//controls items
			_visibilityData = new List<VisibilityData>(_columnsListBox.Items.Count);

			// The list box holds the same VisibilityData objects that were passed in, so setting
			// Visible here changes the caller's instances too. The rebuilt list follows list box
			// order.
			for (int i = 0; i < _columnsListBox.Items.Count; i++)
			{
				var item = (VisibilityData)_columnsListBox.Items[i];
				item.Visible = _columnsListBox.GetItemChecked(i);
				_visibilityData.Add(item);
			}
		}

		#endregion
	}
}
