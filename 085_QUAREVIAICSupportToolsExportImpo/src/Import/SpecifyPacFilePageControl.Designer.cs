namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
    partial class SpecifyPacFilePageControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpecifyPacFilePageControl));
            this._pacFilePathTextBox = new QUAREVIA.Framework.UI.Controls.TextBox.TextBox();
            QUAREVIA.Framework.UI.Controls.Button.Button _browseButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            DevExpress.XtraEditors.LabelControl _selectFileLabel = new DevExpress.XtraEditors.LabelControl();
            System.Windows.Forms.TableLayoutPanel _tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Panel _textEditPanel = new System.Windows.Forms.Panel();
            this.ContentPanel.SuspendLayout();
            _tableLayoutPanel.SuspendLayout();
            _textEditPanel.SuspendLayout();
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
            this.DetailsLabel.Appearance.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.DetailsLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.DetailsLabel.Appearance.Options.UseFont = true;
            this.DetailsLabel.Appearance.Options.UseForeColor = true;
            this.DetailsLabel.Appearance.Options.UseTextOptions = true;
            this.DetailsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.DetailsLabel, "DetailsLabel");
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(_tableLayoutPanel);
            // 
            // _browseButton
            // 
            resources.ApplyResources(_browseButton, "_browseButton");
            _browseButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Button;
            _browseButton.AutoHeight = false;
            _browseButton.Image = null;
            _browseButton.Name = "_browseButton";
            _browseButton.Toggle2 = false;
            _browseButton.UseVisualStyleBackColor = true;
            _browseButton.Click += new System.EventHandler(this.browseButtonClick);
            // 
            // _selectFileLabel
            // 
            _selectFileLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _selectFileLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _selectFileLabel.Appearance.Options.UseFont = true;
            _selectFileLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_selectFileLabel, "_selectFileLabel");
            _selectFileLabel.Name = "_selectFileLabel";
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(_tableLayoutPanel, "_tableLayoutPanel");
            _tableLayoutPanel.Controls.Add(_textEditPanel, 0, 0);
            _tableLayoutPanel.Controls.Add(_browseButton, 1, 0);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _textEditPanel
            // 
            _textEditPanel.Controls.Add(this._pacFilePathTextBox);
            _textEditPanel.Controls.Add(_selectFileLabel);
            resources.ApplyResources(_textEditPanel, "_textEditPanel");
            _textEditPanel.Name = "_textEditPanel";
            // 
            // _pacFilePathTextBox
            // 
            resources.ApplyResources(this._pacFilePathTextBox, "_pacFilePathTextBox");
            this._pacFilePathTextBox.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(60)))), ((int)(((byte)(60)))));
            this._pacFilePathTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(187)))), ((int)(((byte)(184)))));
            this._pacFilePathTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._pacFilePathTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(187)))), ((int)(((byte)(184)))));
            this._pacFilePathTextBox.Name = "_pacFilePathTextBox";
            this._pacFilePathTextBox.TextValidator = null;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MinimumSize = new System.Drawing.Size(460, 278);
            this.Name = "SpecifyPacFilePageControl";
            this.Controls.SetChildIndex(this.DetailsLabel, 0);
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            this.ContentPanel.ResumeLayout(false);
            _tableLayoutPanel.ResumeLayout(false);
            _textEditPanel.ResumeLayout(false);
            _textEditPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion QuickForms Designer generated code 

        private QUAREVIA.Framework.UI.Controls.TextBox.TextBox _pacFilePathTextBox;


	}
} 
