using System;
using System.Diagnostics;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.ExportImport.Properties;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    /// <summary>
    /// A wizard page control that provides components to enter and verify IB user enablement.
    /// </summary>
    internal partial class EnterEnablementControl : ICSupportTools.Controls.Wizard.WizardPageControl, ITextEntryControl
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="EnterEnablementControl"/> class.
        /// </summary>
        public EnterEnablementControl()
        {
            InitializeComponent();
        }

        #endregion Construction

        #region Overrides of Control

        /// <summary>
        /// Raises the <see cref="Control.ParentChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // ParentForm is null until the control is placed on a form. Hooking the buttons here
            // makes Enter and Esc press OK and Cancel, which carry DialogResult OK and Cancel.
            if (ParentForm != null)
            {
                ParentForm.AcceptButton = _okButton;
                ParentForm.CancelButton = _cancelButton;
            }
        }

        #endregion Control Overrides

        #region ITextEntryControl Members

        /// <summary>
        /// Gets or sets the entered text.
        /// </summary>
        /// <value>
        /// The entered text.
        /// </value>
        public string EnteredText
        {
            [DebuggerStepThrough]
            get { return _enablementTextBox.Text; }
            [DebuggerStepThrough]
            set { _enablementTextBox.Text = value; }
        }

        /// <summary>
        /// Verifies the entered text is valid.
        /// </summary>
        /// <returns>True if the control is in an acceptable state; otherwise, False.</returns>
        public bool Verify()
        {
            // Empty input is checked before conversion so the user sees a separate message for a
            // missing code and for a malformed one.
            if (string.IsNullOrEmpty(EnteredText))
            {
                MessageBox.Show(Resources.EmptyEnablement,
                                @"Warning",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                return false;
            }

            // The converted number is thrown away; only whether the text converts decides
            // validity.
            int i;
            if (!ICUtil.TryConvertEnablementToNumber(_enablementTextBox.Text, out i))
            {
                MessageBox.Show(Resources.InvalidEnablement,
                                @"Warning",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                return false;
            }
            // Returning true lets the host accept the entered code.
            return true;
        }

        #endregion ITextEntryControl Members

        #region Overrides

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Overrides
    }
}
