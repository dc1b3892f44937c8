/*
 * Shows the dependent components its state hands in and, for the one selected in the list, its
 * type and creator. SetComponents switches between an info panel for an empty list and a
 * list-plus-warning layout, and sets which wizard buttons are visible to match. Each selection
 * change in the list refreshes the two detail labels.
 */
#region Using Directives

using System.Collections.Generic;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using QUAREVIA.Framework.Core.Utility;

#endregion

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
    internal partial class ViewDependentComponentsPageControl: WizardPageControl
    {
        #region Constructors

        public ViewDependentComponentsPageControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// An empty list shows the info panel with Back, Next and Cancel; otherwise the list, the
        /// warning and Continue are shown.
        /// </summary>
        public void SetComponents(IList<ImportDependentComponentDataItem> components)
        {
            // The list must not be null, since Count is read without a check.
            if (components.Count == 0)
            {
                _warningPanel.Visible = false;
                _tableLayoutPanel.Visible = false;
                _infoPanel.Visible = true;
                // Continue is not offered here, unlike the non-empty case.
                VisibleControlButtons = WizardControlButtons.Back | WizardControlButtons.Cancel;
            }
            else
            {
                _infoPanel.Visible = false;
                _warningPanel.Visible = true; 
                // The designer binds display to Name and value to Id. Setting the data source can
                // change the selection, which fills the detail labels.
                _dependentComponentsListBox.DataSource = components;
                _tableLayoutPanel.Visible = true;
                VisibleControlButtons = WizardControlButtons.Continue | WizardControlButtons.Cancel;
            }
        }
        #endregion

        #region Event Handlers

        private void dependentComponentsListBoxSelectedValueChanged(object sender, System.EventArgs e)
        {
            updateDisplayedComponentInfo();
        }

        #endregion

        #region Private Functions

        private void updateDisplayedComponentInfo()
        {
            ImportDependentComponentDataItem selectedComponent = (ImportDependentComponentDataItem)_dependentComponentsListBox.SelectedItem;
            // With no selection, both labels are cleared so the previous component's details are
            // not left showing.
            if (selectedComponent == null)
            {
                _typeLabel.Text = null;
                _creatorLabel.Text = null;
            }
            else
            {
                // The enum value is shown through EnumUtil.GetEnumDescription rather than as its
                // raw name.
                _typeLabel.Text = EnumUtil.GetEnumDescription(selectedComponent.Info.Type);
                _creatorLabel.Text = selectedComponent.Info.Creator;
            }
        }

        #endregion
    }
}
