namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    internal partial class EnterEnablementControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterEnablementControl));
            this._enablementTextBox = new QUAREVIA.Framework.UI.Controls.TextBox.TextBox();
            this._okButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._cancelButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._buttonLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            DevExpress.XtraEditors.LabelControl _enablementLabel = new DevExpress.XtraEditors.LabelControl();
            this.ContentPanel.SuspendLayout();
            this._buttonLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.CaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.CaptionLabel.Appearance.Options.UseFont = true;
            this.CaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.CaptionLabel, "CaptionLabel");
            // 
            // DetailsLabel
            // 
            this.DetailsLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.DetailsLabel.Appearance.Options.UseForeColor = true;
            this.DetailsLabel.Appearance.Options.UseTextOptions = true;
            this.DetailsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.DetailsLabel, "DetailsLabel");
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this._buttonLayoutPanel);
            this.ContentPanel.Controls.Add(_enablementLabel);
            this.ContentPanel.Controls.Add(this._enablementTextBox);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // _enablementLabel
            // 
            _enablementLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _enablementLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_enablementLabel, "_enablementLabel");
            _enablementLabel.Name = "_enablementLabel";
            // 
            // _enablementTextBox
            // 
            this._enablementTextBox.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(60)))), ((int)(((byte)(60)))));
            this._enablementTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(187)))), ((int)(((byte)(184)))));
            this._enablementTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._enablementTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(187)))), ((int)(((byte)(184)))));
            resources.ApplyResources(this._enablementTextBox, "_enablementTextBox");
            this._enablementTextBox.Name = "_enablementTextBox";
            this._enablementTextBox.TextValidator = null;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Green;
            this._okButton.AutoHeight = false;
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Image = null;
            this._okButton.Name = "_okButton";
            this._okButton.Toggle2 = false;
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Green;
            this._cancelButton.AutoHeight = false;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Image = null;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Toggle2 = false;
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _buttonLayoutPanel
            // 
            resources.ApplyResources(this._buttonLayoutPanel, "_buttonLayoutPanel");
            this._buttonLayoutPanel.Controls.Add(this._cancelButton, 2, 0);
            this._buttonLayoutPanel.Controls.Add(this._okButton, 1, 0);
            this._buttonLayoutPanel.Name = "_buttonLayoutPanel";
            // 
            // EnterEnablementControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.Name = "EnterEnablementControl";
            this.Controls.SetChildIndex(this.DetailsLabel, 0);
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            this.ContentPanel.ResumeLayout(false);
            this.ContentPanel.PerformLayout();
            this._buttonLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Component Designer generated code

        /// <summary>
        /// The cancel button.
        /// </summary>
        private QUAREVIA.Framework.UI.Controls.Button.Button _cancelButton;

        /// <summary>
        /// The ok button.
        /// </summary>
        private QUAREVIA.Framework.UI.Controls.Button.Button _okButton;

        /// <summary>
        /// The enablement text box.
        /// </summary>
        private QUAREVIA.Framework.UI.Controls.TextBox.TextBox _enablementTextBox;

        /// <summary>
        /// The button layout panel.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel _buttonLayoutPanel;
    }
}
