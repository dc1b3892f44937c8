/*
 * Wizard page shown when an import or export fails: it offers only the Finish button, shows a
 * caller-supplied message in a label, and shows a "See details." link only when detail text was
 * supplied. SetErrorInformation stores the details in a field that the link's click handler later
 * reads and displays in a message box.
 */
#region Using Directives

using System;
using System.Windows.Forms;

using QUAREVIA.ICSupportTools.Controls.Wizard;

#endregion

namespace QUAREVIA.ICSupportTools.ExportImport
{
    public class ExportImportErrorPageControl : WizardPageControl
    {
        /// <summary>
        /// Creates a new instance of ExportImportErrorPageControl.
        /// </summary>
        public ExportImportErrorPageControl()
        {
            InitializeComponent();
            VisibleControlButtons = WizardControlButtons.Finish;
        }

        /// <summary>
        /// Sets message and details of control.
        /// </summary>
        /// <param name="errorMessage">Error message.</param>
        /// <param name="errorDetails">Error details.</param>
        public void SetErrorInformation(string errorMessage, string errorDetails)
        {
            // A null or empty message keeps the designer text "This pac could not be
            // imported/exported." instead of blanking the label.
            if (!string.IsNullOrEmpty(errorMessage))
                _errorLabel.Text = errorMessage;

            _errorDetails = errorDetails;
            // The link starts hidden in InitializeComponent. It becomes visible only for non-empty
            // details, and a later call with no details hides it again.
            _errorDetailsLinkLabel.Visible = !string.IsNullOrEmpty(_errorDetails);
        }

        private void errorDetailsLinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show(_errorDetails, "Error details", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        #region IDisposable Implementation

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            // let the base class do its work
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Forms Designer Generated Code

        private void InitializeComponent()
        {
            _errorDetailsLinkLabel = new LinkLabel();
            _errorLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl errorDetailLabel = new DevExpress.XtraEditors.LabelControl();
            Panel errorPanel = new Panel();
            Panel innerErrorPanel = new Panel();
            Panel errorDetailsPanel = new Panel();
            ContentPanel.SuspendLayout();
            errorPanel.SuspendLayout();
            innerErrorPanel.SuspendLayout();
            errorDetailsPanel.SuspendLayout();
            SuspendLayout();
            // 
            // CaptionLabel
            // 
            CaptionLabel.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            CaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            CaptionLabel.Appearance.Options.UseFont = true;
            CaptionLabel.Appearance.Options.UseForeColor = true;
            CaptionLabel.Size = new System.Drawing.Size(188, 22);
            CaptionLabel.Text = "Import/Export Failed";
            // 
            // DetailsLabel
            // 
            DetailsLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            DetailsLabel.Appearance.Options.UseForeColor = true;
            DetailsLabel.Appearance.Options.UseTextOptions = true;
            DetailsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            DetailsLabel.Text = "Unable to import/export this Pac.";
            // 
            // ContentPanel
            // 
            ContentPanel.Controls.Add(errorDetailsPanel);
            ContentPanel.Controls.Add(errorPanel);
            // 
            // errorDetailLabel
            // 
            errorDetailLabel.ImeMode = ImeMode.NoControl;
            errorDetailLabel.Location = new System.Drawing.Point(9, 0);
            errorDetailLabel.Name = "_errorDetailLabel";
            errorDetailLabel.Size = new System.Drawing.Size(450, 16);
            errorDetailLabel.TabIndex = 2;
            errorDetailLabel.Text = "Please click the Contact Support button for assistance diagnosing this problem.";
            // 
            // _errorPanel
            // 
            errorPanel.Controls.Add(innerErrorPanel);
            errorPanel.Dock = DockStyle.Top;
            errorPanel.Location = new System.Drawing.Point(0, 0);
            errorPanel.Name = "_errorPanel";
            errorPanel.Size = new System.Drawing.Size(538, 22);
            errorPanel.TabIndex = 5;
            // 
            // _innerErrorPanel
            // 
            innerErrorPanel.AutoSize = true;
            innerErrorPanel.Controls.Add(_errorDetailsLinkLabel);
            innerErrorPanel.Controls.Add(_errorLabel);
            innerErrorPanel.Location = new System.Drawing.Point(9, 2);
            innerErrorPanel.Name = "_innerErrorPanel";
            innerErrorPanel.Size = new System.Drawing.Size(373, 17);
            innerErrorPanel.TabIndex = 4;
            // 
            // _errorDetailsLinkLabel
            // 
            _errorDetailsLinkLabel.AutoSize = true;
            _errorDetailsLinkLabel.Dock = DockStyle.Left;
            _errorDetailsLinkLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            _errorDetailsLinkLabel.ImeMode = ImeMode.NoControl;
            _errorDetailsLinkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(93)))), ((int)(((byte)(159)))));
            _errorDetailsLinkLabel.Location = new System.Drawing.Point(236, 0);
            _errorDetailsLinkLabel.Name = "_errorDetailsLinkLabel";
            _errorDetailsLinkLabel.Size = new System.Drawing.Size(75, 17);
            _errorDetailsLinkLabel.TabIndex = 5;
            _errorDetailsLinkLabel.TabStop = true;
            _errorDetailsLinkLabel.Text = "See details.";
            _errorDetailsLinkLabel.Visible = false;
            _errorDetailsLinkLabel.LinkClicked += errorDetailsLinkLabelLinkClicked;
            // 
            // _errorLabel
            // 
            _errorLabel.Dock = DockStyle.Left;
            _errorLabel.ImeMode = ImeMode.NoControl;
            _errorLabel.LineVisible = true;
            _errorLabel.Location = new System.Drawing.Point(0, 0);
            _errorLabel.Name = "_errorLabel";
            _errorLabel.Size = new System.Drawing.Size(236, 16);
            _errorLabel.TabIndex = 4;
            _errorLabel.Text = "This pac could not be imported/exported.";
            // 
            // _errorDetailsPanel
            // 
            errorDetailsPanel.AutoSize = true;
            errorDetailsPanel.Controls.Add(errorDetailLabel);
            errorDetailsPanel.Dock = DockStyle.Top;
            errorDetailsPanel.Location = new System.Drawing.Point(0, 22);
            errorDetailsPanel.Name = "_errorDetailsPanel";
            errorDetailsPanel.Size = new System.Drawing.Size(538, 19);
            errorDetailsPanel.TabIndex = 6;
            // 
            // ExportImportErrorPageControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            MinimumSize = new System.Drawing.Size(500, 200);
            Name = "ExportImportErrorPageControl";
            Controls.SetChildIndex(DetailsLabel, 0);
            Controls.SetChildIndex(CaptionLabel, 0);
            ContentPanel.ResumeLayout(false);
            ContentPanel.PerformLayout();
            errorPanel.ResumeLayout(false);
            errorPanel.PerformLayout();
            innerErrorPanel.ResumeLayout(false);
            innerErrorPanel.PerformLayout();
            errorDetailsPanel.ResumeLayout(false);
            errorDetailsPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Private Data

        private string _errorDetails;

        private System.ComponentModel.IContainer components;
        private LinkLabel _errorDetailsLinkLabel;
        private DevExpress.XtraEditors.LabelControl _errorLabel;

        #endregion
    }
}
