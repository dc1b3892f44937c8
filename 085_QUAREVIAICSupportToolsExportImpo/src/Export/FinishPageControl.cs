using System;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    /// <summary>
    /// A wizard page control that displays the status and path of the exported PAC file.
    /// </summary>
    internal partial class FinishPageControl : ICSupportTools.Controls.Wizard.WizardPageControl
    {
        #region Events

        /// <summary>
        /// Occurs when the Email this file link is clicked.
        /// </summary>
        public event EventHandler EmailFileLinkClicked;

        #endregion Events

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="FinishPageControl"/> class.
        /// </summary>
        public FinishPageControl()
        {
            InitializeComponent();
            // This is the last page, so only Finish is shown and there is no Back or Next.
            VisibleControlButtons = ICSupportTools.Controls.Wizard.WizardControlButtons.Finish;
        }

        #endregion Construction

        /// <summary>
        /// Sets the exported file path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void SetExportedFilePath(string filePath)
        {
            // The label text is also the path the explorer link opens, so this must be called
            // before that link is used.
            _filePathLabel.Text = filePath;
        }

        /// <summary>
        /// Launches the explorer window link.LinkClicked event. Opens windows explorer
        /// to the export directory and selects and highlights the exported PAC
        /// file.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="T:System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void launchExplorerWindowLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The "/select," switch opens the containing folder with the file highlighted. For
            // example, "C:\Exports\Orders.pac" opens C:\Exports with Orders.pac selected.
            System.Diagnostics.Process.Start("explorer",
                                             string.Format("/select,{0}",
                                                           _filePathLabel.Text));
        }

        /// <summary>
        /// Emails the this file link.LinkClicked event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="T:System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void emailThisFileLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The page does not send email itself. It raises the event so the hosting wizard
            // decides how to attach and send the file.
            EventsHelper.InvokeEventHandler(EmailFileLinkClicked, this, EventArgs.Empty);
        }

        #region Overrides

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
