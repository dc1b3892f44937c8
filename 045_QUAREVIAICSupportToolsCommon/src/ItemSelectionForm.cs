using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.Common
{
    /// <summary>
    /// Modal window, which provides functionality item selection from a list.
    /// </summary>
    /// <remarks>
    /// Returns an object selected from the list.
    /// </remarks>
    public partial class ItemSelectionForm : Form
    {
        /// <summary>
        /// Constructor of the form.
        /// </summary>
        public ItemSelectionForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the modal form.
        /// On OK button click selects an item from the list.
        /// </summary>
        /// <typeparam name="TItem">Type of item.</typeparam>
        /// <param name="items">Items to show.</param>
        /// <returns>Selected item.</returns>
        public TItem ShowDialogForItemSelection<TItem>(IEnumerable<TItem> items) where TItem : class
        {
            QUAREVIAUtils.VerifyArgumentNotNull(items, "items");

            // Cleared first so the same form instance can be shown again without keeping old
            // items.
            selectionList.Items.Clear();
            foreach (var item in items)
            {
                selectionList.Items.Add(item);
            }

            // Cancel, or closing the window, gives a result other than OK and throws below, so
            // callers must handle OperationCanceledException.
            if (ShowDialog() == DialogResult.OK)
            {
                return selectionList.SelectedItem as TItem;
            }

            throw new OperationCanceledException("User cancelled item selection");
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Pressing OK with nothing selected leaves the dialog open.
            if (selectionList.SelectedItem != null)
            {
                DialogResult = DialogResult.OK;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The first item is preselected so OK works at once. With an empty list only Cancel
            // can close the dialog.
            if (selectionList.Items.Count > 0)
            {
                selectionList.SelectedIndex = 0;
            }
        }
    }
}
