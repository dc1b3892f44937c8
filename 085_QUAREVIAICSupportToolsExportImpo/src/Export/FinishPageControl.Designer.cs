namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    partial class FinishPageControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FinishPageControl));
            this._filePathLabel = new DevExpress.XtraEditors.LabelControl();
            System.Windows.Forms.LinkLabel _emailThisFileLink = new System.Windows.Forms.LinkLabel();
            System.Windows.Forms.LinkLabel _launchExplorerWindowLink = new System.Windows.Forms.LinkLabel();
            DevExpress.XtraEditors.LabelControl _filePathCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            this.ContentPanel.SuspendLayout();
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
            this.ContentPanel.Controls.Add(this._filePathLabel);
            this.ContentPanel.Controls.Add(_filePathCaptionLabel);
            this.ContentPanel.Controls.Add(_emailThisFileLink);
            this.ContentPanel.Controls.Add(_launchExplorerWindowLink);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // _emailThisFileLink
            // 
            resources.ApplyResources(_emailThisFileLink, "_emailThisFileLink");
            _emailThisFileLink.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            _emailThisFileLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(93)))), ((int)(((byte)(159)))));
            _emailThisFileLink.Name = "_emailThisFileLink";
            _emailThisFileLink.TabStop = true;
            _emailThisFileLink.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            _emailThisFileLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.emailThisFileLinkLinkClicked);
            // 
            // _launchExplorerWindowLink
            // 
            resources.ApplyResources(_launchExplorerWindowLink, "_launchExplorerWindowLink");
            _launchExplorerWindowLink.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            _launchExplorerWindowLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(93)))), ((int)(((byte)(159)))));
            _launchExplorerWindowLink.Name = "_launchExplorerWindowLink";
            _launchExplorerWindowLink.TabStop = true;
            _launchExplorerWindowLink.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            _launchExplorerWindowLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.launchExplorerWindowLinkLinkClicked);
            // 
            // _filePathCaptionLabel
            // 
            _filePathCaptionLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _filePathCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _filePathCaptionLabel.Appearance.Options.UseFont = true;
            _filePathCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_filePathCaptionLabel, "_filePathCaptionLabel");
            _filePathCaptionLabel.Name = "_filePathCaptionLabel";
            // 
            // _filePathLabel
            // 
            resources.ApplyResources(this._filePathLabel, "_filePathLabel");
            this._filePathLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._filePathLabel.Appearance.Options.UseForeColor = true;
            this._filePathLabel.Appearance.Options.UseTextOptions = true;
            this._filePathLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this._filePathLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._filePathLabel.Name = "_filePathLabel";
            // 
            // FinishPageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MinimumSize = new System.Drawing.Size(370, 232);
            this.Name = "FinishPageControl";
            this.Controls.SetChildIndex(this.DetailsLabel, 0);
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            this.ContentPanel.ResumeLayout(false);
            this.ContentPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The file path label.
        /// </summary>
        private DevExpress.XtraEditors.LabelControl _filePathLabel;
    }
}
