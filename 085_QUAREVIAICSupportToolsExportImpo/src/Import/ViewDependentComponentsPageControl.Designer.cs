namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
    partial class ViewDependentComponentsPageControl
    {
		#region Component Designer generated code 
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		private System.ComponentModel.IContainer components = null;
		
	
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#endregion Component Designer generated code 
		
		#region QuickForms Designer generated code 
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewDependentComponentsPageControl));
            this._creatorLabel = new DevExpress.XtraEditors.LabelControl();
            this._typeLabel = new DevExpress.XtraEditors.LabelControl();
            this._dependentComponentsListBox = new QUAREVIA.ICSupportTools.ExportImport.Controls.ListBoxControlEx();
            this._infoPanel = new System.Windows.Forms.Panel();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._warningPanel = new System.Windows.Forms.Panel();
            DevExpress.XtraEditors.LabelControl _warningLabel = new DevExpress.XtraEditors.LabelControl();
            System.Windows.Forms.Panel _rightPanel = new System.Windows.Forms.Panel();
            QUAREVIA.Framework.UI.Controls.Separator.Separator _separator = new QUAREVIA.Framework.UI.Controls.Separator.Separator();
            DevExpress.XtraEditors.LabelControl _selectedComponentInfoCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl _creatorCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl _typeCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            System.Windows.Forms.Panel _leftPanel = new System.Windows.Forms.Panel();
            DevExpress.XtraEditors.LabelControl _dependentComponentsCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl _infoLabel = new DevExpress.XtraEditors.LabelControl();
            this.ContentPanel.SuspendLayout();
            _rightPanel.SuspendLayout();
            _leftPanel.SuspendLayout();
            this._infoPanel.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            this._warningPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dependentComponentsListBox)).BeginInit();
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
            this.DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.DetailsLabel, "DetailsLabel");
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this._tableLayoutPanel);
            this.ContentPanel.Controls.Add(this._warningPanel);
            this.ContentPanel.Controls.Add(this._infoPanel);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // _separator
            // 
            resources.ApplyResources(_separator, "_separator");
            _separator.Name = "_separator";
            _separator.Orientation = System.Windows.Forms.Orientation.Vertical;
            _separator.Size = new System.Drawing.Size(1, 325);
            // 
            // _creatorLabel
            // 
            this._creatorLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this._creatorLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this._creatorLabel, "_creatorLabel");
            this._creatorLabel.Name = "_creatorLabel";
            // 
            // _selectedComponentInfoCaptionLabel
            // 
            _selectedComponentInfoCaptionLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _selectedComponentInfoCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _selectedComponentInfoCaptionLabel.Appearance.Options.UseFont = true;
            _selectedComponentInfoCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_selectedComponentInfoCaptionLabel, "_selectedComponentInfoCaptionLabel");
            _selectedComponentInfoCaptionLabel.Name = "_selectedComponentInfoCaptionLabel";
            // 
            // _typeLabel
            // 
            this._typeLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this._typeLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this._typeLabel, "_typeLabel");
            this._typeLabel.Name = "_typeLabel";
            // 
            // _creatorCaptionLabel
            // 
            _creatorCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _creatorCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_creatorCaptionLabel, "_creatorCaptionLabel");
            _creatorCaptionLabel.Name = "_creatorCaptionLabel";
            // 
            // _typeCaptionLabel
            // 
            _typeCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _typeCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_typeCaptionLabel, "_typeCaptionLabel");
            _typeCaptionLabel.Name = "_typeCaptionLabel";
            // 
            // _rightPanel
            // 
            _rightPanel.Controls.Add(_separator);
            _rightPanel.Controls.Add(this._creatorLabel);
            _rightPanel.Controls.Add(_selectedComponentInfoCaptionLabel);
            _rightPanel.Controls.Add(this._typeLabel);
            _rightPanel.Controls.Add(_creatorCaptionLabel);
            _rightPanel.Controls.Add(_typeCaptionLabel);
            resources.ApplyResources(_rightPanel, "_rightPanel");
            _rightPanel.Name = "_rightPanel";
            // 
            // _leftPanel
            // 
            _leftPanel.Controls.Add(this._dependentComponentsListBox);
            _leftPanel.Controls.Add(_dependentComponentsCaptionLabel);
            resources.ApplyResources(_leftPanel, "_leftPanel");
            _leftPanel.Name = "_leftPanel";
            // 
            // _dependentComponentsListBox
            // 
            resources.ApplyResources(this._dependentComponentsListBox, "_dependentComponentsListBox");
            this._dependentComponentsListBox.Appearance.Options.UseTextOptions = true;
            this._dependentComponentsListBox.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this._dependentComponentsListBox.DisplayMember = "Name";
            this._dependentComponentsListBox.LookAndFeel.UseDefaultLookAndFeel = false;
            this._dependentComponentsListBox.LookAndFeel.UseWindowsXPTheme = true;
            this._dependentComponentsListBox.Name = "_dependentComponentsListBox";
            this._dependentComponentsListBox.ValueMember = "Id";
            this._dependentComponentsListBox.SelectedValueChanged += new System.EventHandler(this.dependentComponentsListBoxSelectedValueChanged);
            // 
            // _dependentComponentsCaptionLabel
            // 
            _dependentComponentsCaptionLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _dependentComponentsCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _dependentComponentsCaptionLabel.Appearance.Options.UseFont = true;
            _dependentComponentsCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_dependentComponentsCaptionLabel, "_dependentComponentsCaptionLabel");
            _dependentComponentsCaptionLabel.Name = "_dependentComponentsCaptionLabel";
            // 
            // _warningLabel
            // 
            resources.ApplyResources(_warningLabel, "_warningLabel");
            _warningLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _warningLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _warningLabel.Appearance.Options.UseFont = true;
            _warningLabel.Appearance.Options.UseForeColor = true;
            _warningLabel.Appearance.Options.UseTextOptions = true;
            _warningLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            _warningLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            _warningLabel.Name = "_warningLabel";
            // 
            // _infoLabel
            // 
            resources.ApplyResources(_infoLabel, "_infoLabel");
            _infoLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _infoLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _infoLabel.Appearance.Options.UseFont = true;
            _infoLabel.Appearance.Options.UseForeColor = true;
            _infoLabel.Name = "_infoLabel";
            // 
            // _infoPanel
            // 
            this._infoPanel.Controls.Add(_infoLabel);
            resources.ApplyResources(this._infoPanel, "_infoPanel");
            this._infoPanel.Name = "_infoPanel";
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(_rightPanel, 1, 0);
            this._tableLayoutPanel.Controls.Add(_leftPanel, 0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _warningPanel
            // 
            this._warningPanel.Controls.Add(_warningLabel);
            resources.ApplyResources(this._warningPanel, "_warningPanel");
            this._warningPanel.Name = "_warningPanel";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MinimumSize = new System.Drawing.Size(460, 278);
            this.Name = "ViewDependentComponentsPageControl";
            this.Controls.SetChildIndex(this.DetailsLabel, 0);
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            this.ContentPanel.ResumeLayout(false);
            _rightPanel.ResumeLayout(false);
            _rightPanel.PerformLayout();
            _leftPanel.ResumeLayout(false);
            _leftPanel.PerformLayout();
            this._infoPanel.ResumeLayout(false);
            this._infoPanel.PerformLayout();
            this._tableLayoutPanel.ResumeLayout(false);
            this._warningPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._dependentComponentsListBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

         }
		#endregion QuickForms Designer generated code 

        private DevExpress.XtraEditors.LabelControl _creatorLabel;
        private DevExpress.XtraEditors.LabelControl _typeLabel;
        private QUAREVIA.ICSupportTools.ExportImport.Controls.ListBoxControlEx _dependentComponentsListBox;

        private System.Windows.Forms.Panel _warningPanel;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Panel _infoPanel;

	}
} 
