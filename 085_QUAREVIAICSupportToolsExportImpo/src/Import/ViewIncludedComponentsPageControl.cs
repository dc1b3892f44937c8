/*
 * Wizard page that lists the components contained in an import package and shows the type
 * description and creator of whichever entry is selected.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
	internal partial class ViewIncludedComponentsPageControl : WizardPageControl
	{
		public ViewIncludedComponentsPageControl()
		{
			InitializeComponent();
		}

		public void SetComponents(IList<ImportComponentDataItem> components)
		{
			this._componentsListBox.DataSource = components;
		}

		private void componentsListBoxSelectedValueChanged(object sender, EventArgs e)
		{
			this.updateDisplayedComponentInfo();
		}

		private void updateDisplayedComponentInfo()
		{
			// The cast assumes the list box is bound only through SetComponents, so every item is
			// an ImportComponentDataItem.
			var item = (ImportComponentDataItem)this._componentsListBox.SelectedItem;
			// With no selection, such as an empty list, both labels are cleared rather than
			// reading a null item.
			if (item == null)
			{
				this._typeLabel.Text = null;
				this._creatorLabel.Text = null;
			}
			else
			{
				this._typeLabel.Text = item.Info.Type.GetEnumDescription();
				this._creatorLabel.Text = item.Info.Creator;
			}
		}
	}
}
