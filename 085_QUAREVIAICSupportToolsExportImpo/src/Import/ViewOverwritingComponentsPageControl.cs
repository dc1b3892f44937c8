/*
 * Wizard page for the package components that would overwrite existing ones, showing the type,
 * creator and two dates of the selected entry. An empty list hides the table and shows an info
 * panel instead.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.ExportImport.Controls;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
	internal partial class ViewOverwritingComponentsPageControl : WizardPageControl
	{
		public ViewOverwritingComponentsPageControl()
		{
			InitializeComponent();
		}

		public void SetComponents(IList<ImportOverwritingComponentDataItem> components)
		{
			// The list must not be null. A count of zero swaps the table for the info panel and
			// leaves the list box unbound.
			if (components.Count == 0)
			{
				_tableLayoutPanel.Visible = false;
				_infoPanel.Visible = true;
			}
			else
			{
				_infoPanel.Visible = false;
				_overwritingComponentsListBox.DataSource = components;
				_tableLayoutPanel.Visible = true;
			}
		}

		private void overwritingComponentsListBoxSelectedValueChanged(object sender, EventArgs e)
		{
			this.updateDisplayedComponentInfo();
		}

		private void updateDisplayedComponentInfo()
		{
			// A missing selection clears all four labels, so no stale details stay visible.
			var item = (ImportOverwritingComponentDataItem)this._overwritingComponentsListBox.SelectedItem;
			if (item == null)
			{
				this._typeLabel.Text = null;
				this._creatorLabel.Text = null;
				this._dateLabel.Text = null;
				_lastUpdatedLabel.Text = null;
				
			}
			else
			{
				this._typeLabel.Text = item.Info.Type.GetEnumDescription();
				this._creatorLabel.Text = item.Info.Creator;
				// Both dates use a fixed month/day/year pattern, and the slash is written as the
				// current culture's date separator.
				this._dateLabel.Text = item.Info.ModificationDateInPac.ToString("MM/dd/yyyy");
				this._lastUpdatedLabel.Text = item.Info.LastUpdated.ToString("MM/dd/yyyy");
			}
		}
	}
}
