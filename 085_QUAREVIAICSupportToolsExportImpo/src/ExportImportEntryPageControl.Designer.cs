namespace QUAREVIA.ICSupportTools.ExportImport
{
    partial class ExportImportEntryPageControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton _importAllSettingsRadioButton;
        private QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton _selectPagesAndComponentsToExportRadioButton;
        private QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton _exportAllSettingsRadioButton;
        private QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton _selectPagesAndComponentsToImportRadioButton;
        private DevExpress.XtraEditors.LabelControl _labelImportAllDescription;
        private DevExpress.XtraEditors.LabelControl _labelExportAllDescription;
        private DevExpress.XtraEditors.LabelControl _labelExportSelectedDescription;
        private DevExpress.XtraEditors.LabelControl _labelImportSelectedDescription;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportImportEntryPageControl));
            this._selectPagesAndComponentsToExportRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            this._labelExportSelectedDescription = new DevExpress.XtraEditors.LabelControl();
            this._exportAllSettingsRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            this._labelExportAllDescription = new DevExpress.XtraEditors.LabelControl();
            this._importAllSettingsRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            this._labelImportAllDescription = new DevExpress.XtraEditors.LabelControl();
            this._labelImportSelectedDescription = new DevExpress.XtraEditors.LabelControl();
            this._selectPagesAndComponentsToImportRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            DevExpress.XtraEditors.LabelControl _importToQuareviaLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl _exportFromQuareviaLabel = new DevExpress.XtraEditors.LabelControl();
            System.Windows.Forms.TableLayoutPanel _tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.TableLayoutPanel _importTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Panel _importSelectedPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Panel _importAllPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Panel _importHeaderPanel = new System.Windows.Forms.Panel();
            QUAREVIA.Framework.UI.Controls.Separator.Separator _separator = new QUAREVIA.Framework.UI.Controls.Separator.Separator();
            System.Windows.Forms.TableLayoutPanel _exportTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Panel _exportAllPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Panel _exportSelectedPanel = new System.Windows.Forms.Panel();
            System.Windows.Forms.Panel _exportHeaderPanel = new System.Windows.Forms.Panel();
            this.ContentPanel.SuspendLayout();
            _tableLayoutPanel.SuspendLayout();
            _importTableLayoutPanel.SuspendLayout();
            _importSelectedPanel.SuspendLayout();
            _importAllPanel.SuspendLayout();
            _importHeaderPanel.SuspendLayout();
            _exportTableLayoutPanel.SuspendLayout();
            _exportAllPanel.SuspendLayout();
            _exportSelectedPanel.SuspendLayout();
            _exportHeaderPanel.SuspendLayout();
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
            this.ContentPanel.Controls.Add(_tableLayoutPanel);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // _importToQuareviaLabel
            // 
            _importToQuareviaLabel.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _importToQuareviaLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _importToQuareviaLabel.Appearance.Options.UseFont = true;
            _importToQuareviaLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_importToQuareviaLabel, "_importToQuareviaLabel");
            _importToQuareviaLabel.Name = "_importToQuareviaLabel";
            // 
            // _exportFromQuareviaLabel
            // 
            _exportFromQuareviaLabel.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _exportFromQuareviaLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _exportFromQuareviaLabel.Appearance.Options.UseFont = true;
            _exportFromQuareviaLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_exportFromQuareviaLabel, "_exportFromQuareviaLabel");
            _exportFromQuareviaLabel.Name = "_exportFromQuareviaLabel";
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(_tableLayoutPanel, "_tableLayoutPanel");
            _tableLayoutPanel.Controls.Add(_importTableLayoutPanel, 2, 0);
            _tableLayoutPanel.Controls.Add(_separator, 1, 0);
            _tableLayoutPanel.Controls.Add(_exportTableLayoutPanel, 0, 0);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _importTableLayoutPanel
            // 
            resources.ApplyResources(_importTableLayoutPanel, "_importTableLayoutPanel");
            _importTableLayoutPanel.Controls.Add(_importSelectedPanel, 0, 2);
            _importTableLayoutPanel.Controls.Add(_importAllPanel, 0, 1);
            _importTableLayoutPanel.Controls.Add(_importHeaderPanel, 0, 0);
            _importTableLayoutPanel.Name = "_importTableLayoutPanel";
            // 
            // _importSelectedPanel
            // 
            _importSelectedPanel.Controls.Add(this._selectPagesAndComponentsToExportRadioButton);
            _importSelectedPanel.Controls.Add(this._labelExportSelectedDescription);
            resources.ApplyResources(_importSelectedPanel, "_importSelectedPanel");
            _importSelectedPanel.Name = "_importSelectedPanel";
            // 
            // _selectPagesAndComponentsToExportRadioButton
            // 
            resources.ApplyResources(this._selectPagesAndComponentsToExportRadioButton, "_selectPagesAndComponentsToExportRadioButton");
            this._selectPagesAndComponentsToExportRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._selectPagesAndComponentsToExportRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._selectPagesAndComponentsToExportRadioButton.Name = "_selectPagesAndComponentsToExportRadioButton";
            this._selectPagesAndComponentsToExportRadioButton.UseVisualStyleBackColor = true;
            this._selectPagesAndComponentsToExportRadioButton.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
            // 
            // _labelExportSelectedDescription
            // 
            resources.ApplyResources(this._labelExportSelectedDescription, "_labelExportSelectedDescription");
            this._labelExportSelectedDescription.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._labelExportSelectedDescription.Appearance.Options.UseForeColor = true;
            this._labelExportSelectedDescription.Appearance.Options.UseTextOptions = true;
            this._labelExportSelectedDescription.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this._labelExportSelectedDescription.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._labelExportSelectedDescription.Name = "_labelExportSelectedDescription";
            this._labelExportSelectedDescription.Click += new System.EventHandler(this.labelExportSelectedDescriptionClick);
            // 
            // _importAllPanel
            // 
            _importAllPanel.Controls.Add(this._exportAllSettingsRadioButton);
            _importAllPanel.Controls.Add(this._labelExportAllDescription);
            resources.ApplyResources(_importAllPanel, "_importAllPanel");
            _importAllPanel.Name = "_importAllPanel";
            // 
            // _exportAllSettingsRadioButton
            // 
            resources.ApplyResources(this._exportAllSettingsRadioButton, "_exportAllSettingsRadioButton");
            this._exportAllSettingsRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._exportAllSettingsRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._exportAllSettingsRadioButton.Name = "_exportAllSettingsRadioButton";
            this._exportAllSettingsRadioButton.Checked = true;
            this._exportAllSettingsRadioButton.UseVisualStyleBackColor = true;
            this._exportAllSettingsRadioButton.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
            // 
            // _labelExportAllDescription
            // 
            resources.ApplyResources(this._labelExportAllDescription, "_labelExportAllDescription");
            this._labelExportAllDescription.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._labelExportAllDescription.Appearance.Options.UseForeColor = true;
            this._labelExportAllDescription.Appearance.Options.UseTextOptions = true;
            this._labelExportAllDescription.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this._labelExportAllDescription.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._labelExportAllDescription.Name = "_labelExportAllDescription";
            this._labelExportAllDescription.Click += new System.EventHandler(this.labelExportAllDescriptionClick);
            // 
            // _importHeaderPanel
            // 
            _importHeaderPanel.Controls.Add(_exportFromQuareviaLabel);
            resources.ApplyResources(_importHeaderPanel, "_importHeaderPanel");
            _importHeaderPanel.Name = "_importHeaderPanel";
            // 
            // _separator
            // 
            resources.ApplyResources(_separator, "_separator");
            _separator.Name = "_separator";
            _separator.Orientation = System.Windows.Forms.Orientation.Vertical;
            _separator.Size = new System.Drawing.Size(1, 156);
            // 
            // _exportTableLayoutPanel
            // 
            resources.ApplyResources(_exportTableLayoutPanel, "_exportTableLayoutPanel");
            _exportTableLayoutPanel.Controls.Add(_exportAllPanel, 0, 1);
            _exportTableLayoutPanel.Controls.Add(_exportSelectedPanel, 0, 2);
            _exportTableLayoutPanel.Controls.Add(_exportHeaderPanel, 0, 0);
            _exportTableLayoutPanel.Name = "_exportTableLayoutPanel";
            // 
            // _exportAllPanel
            // 
            _exportAllPanel.Controls.Add(this._importAllSettingsRadioButton);
            _exportAllPanel.Controls.Add(this._labelImportAllDescription);
            resources.ApplyResources(_exportAllPanel, "_exportAllPanel");
            _exportAllPanel.Name = "_exportAllPanel";
            // 
            // _importAllSettingsRadioButton
            // 
            resources.ApplyResources(this._importAllSettingsRadioButton, "_importAllSettingsRadioButton");
            this._importAllSettingsRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._importAllSettingsRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._importAllSettingsRadioButton.Name = "_importAllSettingsRadioButton";
            this._importAllSettingsRadioButton.TabStop = true;
            this._importAllSettingsRadioButton.UseVisualStyleBackColor = true;
            this._importAllSettingsRadioButton.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
            // 
            // _labelImportAllDescription
            // 
            resources.ApplyResources(this._labelImportAllDescription, "_labelImportAllDescription");
            this._labelImportAllDescription.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._labelImportAllDescription.Appearance.Options.UseForeColor = true;
            this._labelImportAllDescription.Appearance.Options.UseTextOptions = true;
            this._labelImportAllDescription.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this._labelImportAllDescription.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._labelImportAllDescription.Name = "_labelImportAllDescription";
            this._labelImportAllDescription.Click += new System.EventHandler(this.labelImportAllDescriptionClick);
            // 
            // _exportSelectedPanel
            // 
            _exportSelectedPanel.Controls.Add(this._labelImportSelectedDescription);
            _exportSelectedPanel.Controls.Add(this._selectPagesAndComponentsToImportRadioButton);
            resources.ApplyResources(_exportSelectedPanel, "_exportSelectedPanel");
            _exportSelectedPanel.Name = "_exportSelectedPanel";
            // 
            // _labelImportSelectedDescription
            // 
            resources.ApplyResources(this._labelImportSelectedDescription, "_labelImportSelectedDescription");
            this._labelImportSelectedDescription.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._labelImportSelectedDescription.Appearance.Options.UseForeColor = true;
            this._labelImportSelectedDescription.Appearance.Options.UseTextOptions = true;
            this._labelImportSelectedDescription.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this._labelImportSelectedDescription.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._labelImportSelectedDescription.Name = "_labelImportSelectedDescription";
            this._labelImportSelectedDescription.Click += new System.EventHandler(this.labelImportSelectedDescriptionClick);
            // 
            // _selectPagesAndComponentsToImportRadioButton
            // 
            resources.ApplyResources(this._selectPagesAndComponentsToImportRadioButton, "_selectPagesAndComponentsToImportRadioButton");
            this._selectPagesAndComponentsToImportRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._selectPagesAndComponentsToImportRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._selectPagesAndComponentsToImportRadioButton.Name = "_selectPagesAndComponentsToImportRadioButton";
            this._selectPagesAndComponentsToImportRadioButton.UseVisualStyleBackColor = true;
            this._selectPagesAndComponentsToImportRadioButton.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
            // 
            // _exportHeaderPanel
            // 
            _exportHeaderPanel.Controls.Add(_importToQuareviaLabel);
            resources.ApplyResources(_exportHeaderPanel, "_exportHeaderPanel");
            _exportHeaderPanel.Name = "_exportHeaderPanel";
            // 
            // ExportImportEntryPageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.IsFixedSize = true;
            this.Name = "ExportImportEntryPageControl";
            this.Controls.SetChildIndex(this.DetailsLabel, 0);
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            this.ContentPanel.ResumeLayout(false);
            _tableLayoutPanel.ResumeLayout(false);
            _importTableLayoutPanel.ResumeLayout(false);
            _importSelectedPanel.ResumeLayout(false);
            _importSelectedPanel.PerformLayout();
            _importAllPanel.ResumeLayout(false);
            _importAllPanel.PerformLayout();
            _importHeaderPanel.ResumeLayout(false);
            _importHeaderPanel.PerformLayout();
            _exportTableLayoutPanel.ResumeLayout(false);
            _exportAllPanel.ResumeLayout(false);
            _exportAllPanel.PerformLayout();
            _exportSelectedPanel.ResumeLayout(false);
            _exportSelectedPanel.PerformLayout();
            _exportHeaderPanel.ResumeLayout(false);
            _exportHeaderPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
