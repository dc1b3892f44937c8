namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    partial class SelectComponentsToIncludePageControl 
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private QUAREVIA.ICSupportTools.ExportImport.Controls.CheckedListBoxControlEx _availableComponentsListBox;
        private QUAREVIA.Framework.UI.Controls.ComboBox.DropDownList _componentTypeComboBox;
        private QUAREVIA.Framework.UI.Controls.Button.Button _unlockButton;
        private QUAREVIA.Framework.UI.Controls.Button.Button _componentInfoButton;
        private QUAREVIA.ICSupportTools.ExportImport.Controls.ListBoxControlEx _dependentComponentsListBox;
        private DevExpress.XtraEditors.LabelControl _denyExportLabel;
        private DevExpress.XtraEditors.LabelControl _passwordedLabel;
        private DevExpress.XtraEditors.LabelControl _creatorLabel;
        private DevExpress.XtraEditors.LabelControl _typeLabel;
        private System.Windows.Forms.LinkLabel _selectLink;
        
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectComponentsToIncludePageControl));
            this._denyExportLabel = new DevExpress.XtraEditors.LabelControl();
            this._dependentComponentsListBox = new QUAREVIA.ICSupportTools.ExportImport.Controls.ListBoxControlEx();
            this._passwordedLabel = new DevExpress.XtraEditors.LabelControl();
            this._creatorLabel = new DevExpress.XtraEditors.LabelControl();
            this._typeLabel = new DevExpress.XtraEditors.LabelControl();
            this._componentInfoButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._unlockButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._selectLink = new System.Windows.Forms.LinkLabel();
            this._availableComponentsListBox = new QUAREVIA.ICSupportTools.ExportImport.Controls.CheckedListBoxControlEx();
            this._componentTypeComboBox = new QUAREVIA.Framework.UI.Controls.ComboBox.DropDownList();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Panel _rightPanel = new System.Windows.Forms.Panel();
            QUAREVIA.Framework.UI.Controls.Separator.Separator _separator = new QUAREVIA.Framework.UI.Controls.Separator.Separator();
            DevExpress.XtraEditors.LabelControl _selectedComponentInfoCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl _cannotExportDependenciesCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl _denyExportCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl _passwordedCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl _unlockCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl _creatorCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl _typeCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            System.Windows.Forms.Panel _leftPanel = new System.Windows.Forms.Panel();
            DevExpress.XtraEditors.LabelControl _availableComponentsCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            ContentPanel.SuspendLayout();
            tableLayoutPanel.SuspendLayout();
            _rightPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dependentComponentsListBox)).BeginInit();
            _leftPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._availableComponentsListBox)).BeginInit();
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
            this.ContentPanel.Controls.Add(tableLayoutPanel);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(tableLayoutPanel, "_tableLayoutPanel");
            tableLayoutPanel.Controls.Add(_rightPanel, 1, 0);
            tableLayoutPanel.Controls.Add(_leftPanel, 0, 0);
            tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _rightPanel
            // 
            _rightPanel.Controls.Add(_separator);
            _rightPanel.Controls.Add(this._denyExportLabel);
            _rightPanel.Controls.Add(this._dependentComponentsListBox);
            _rightPanel.Controls.Add(this._passwordedLabel);
            _rightPanel.Controls.Add(_selectedComponentInfoCaptionLabel);
            _rightPanel.Controls.Add(this._creatorLabel);
            _rightPanel.Controls.Add(_cannotExportDependenciesCaptionLabel);
            _rightPanel.Controls.Add(this._typeLabel);
            _rightPanel.Controls.Add(_denyExportCaptionLabel);
            _rightPanel.Controls.Add(this._componentInfoButton);
            _rightPanel.Controls.Add(_passwordedCaptionLabel);
            _rightPanel.Controls.Add(_unlockCaptionLabel);
            _rightPanel.Controls.Add(_creatorCaptionLabel);
            _rightPanel.Controls.Add(this._unlockButton);
            _rightPanel.Controls.Add(_typeCaptionLabel);
            resources.ApplyResources(_rightPanel, "_rightPanel");
            _rightPanel.Name = "_rightPanel";
            // 
            // _separator
            // 
            resources.ApplyResources(_separator, "_separator");
            _separator.Name = "_separator";
            _separator.Orientation = System.Windows.Forms.Orientation.Vertical;
            _separator.Size = new System.Drawing.Size(1, 296);
            // 
            // _denyExportLabel
            // 
            resources.ApplyResources(this._denyExportLabel, "_denyExportLabel");
            this._denyExportLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this._denyExportLabel.Appearance.Options.UseForeColor = true;
            this._denyExportLabel.Name = "_denyExportLabel";
            // 
            // _dependentComponentsListBox
            // 
            resources.ApplyResources(this._dependentComponentsListBox, "_dependentComponentsListBox");
            this._dependentComponentsListBox.Appearance.Options.UseTextOptions = true;
            this._dependentComponentsListBox.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this._dependentComponentsListBox.DisplayMember = "NameWithTransitivityLevel";
            this._dependentComponentsListBox.LookAndFeel.UseDefaultLookAndFeel = false;
            this._dependentComponentsListBox.LookAndFeel.UseWindowsXPTheme = true;
            this._dependentComponentsListBox.Name = "_dependentComponentsListBox";
            this._dependentComponentsListBox.ValueMember = "ID";
            this._dependentComponentsListBox.SelectedValueChanged += new System.EventHandler(this.dependentComponentsListBoxSelectedValueChanged);
            this._dependentComponentsListBox.Enter += new System.EventHandler(this.dependentComponentsListBoxEnter);
            // 
            // _passwordedLabel
            // 
            resources.ApplyResources(this._passwordedLabel, "_passwordedLabel");
            this._passwordedLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this._passwordedLabel.Appearance.Options.UseForeColor = true;
            this._passwordedLabel.Name = "_passwordedLabel";
            // 
            // _selectedComponentInfoCaptionLabel
            // 
            resources.ApplyResources(_selectedComponentInfoCaptionLabel, "_selectedComponentInfoCaptionLabel");
            _selectedComponentInfoCaptionLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _selectedComponentInfoCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _selectedComponentInfoCaptionLabel.Appearance.Options.UseFont = true;
            _selectedComponentInfoCaptionLabel.Appearance.Options.UseForeColor = true;
            _selectedComponentInfoCaptionLabel.Name = "_selectedComponentInfoCaptionLabel";
            // 
            // _creatorLabel
            // 
            resources.ApplyResources(this._creatorLabel, "_creatorLabel");
            this._creatorLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this._creatorLabel.Appearance.Options.UseForeColor = true;
            this._creatorLabel.Name = "_creatorLabel";
            // 
            // _cannotExportDependenciesCaptionLabel
            // 
            _cannotExportDependenciesCaptionLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _cannotExportDependenciesCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _cannotExportDependenciesCaptionLabel.Appearance.Options.UseFont = true;
            _cannotExportDependenciesCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_cannotExportDependenciesCaptionLabel, "_cannotExportDependenciesCaptionLabel");
            _cannotExportDependenciesCaptionLabel.Name = "_cannotExportDependenciesCaptionLabel";
            // 
            // _typeLabel
            // 
            resources.ApplyResources(this._typeLabel, "_typeLabel");
            this._typeLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this._typeLabel.Appearance.Options.UseForeColor = true;
            this._typeLabel.Name = "_typeLabel";
            // 
            // _denyExportCaptionLabel
            // 
            resources.ApplyResources(_denyExportCaptionLabel, "_denyExportCaptionLabel");
            _denyExportCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _denyExportCaptionLabel.Appearance.Options.UseForeColor = true;
            _denyExportCaptionLabel.Name = "_denyExportCaptionLabel";
            // 
            // _componentInfoButton
            // 
            resources.ApplyResources(this._componentInfoButton, "_componentInfoButton");
            this._componentInfoButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Flat;
            this._componentInfoButton.AutoHeight = false;
            this._componentInfoButton.Image = null;
            this._componentInfoButton.Name = "_componentInfoButton";
            this._componentInfoButton.Toggle2 = false;
            this._componentInfoButton.UseVisualStyleBackColor = true;
            this._componentInfoButton.Click += new System.EventHandler(this.componentInfoButtonClick);
            // 
            // _passwordedCaptionLabel
            // 
            resources.ApplyResources(_passwordedCaptionLabel, "_passwordedCaptionLabel");
            _passwordedCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _passwordedCaptionLabel.Appearance.Options.UseForeColor = true;
            _passwordedCaptionLabel.Name = "_passwordedCaptionLabel";
            // 
            // _unlockCaptionLabel
            // 
            resources.ApplyResources(_unlockCaptionLabel, "_unlockCaptionLabel");
            _unlockCaptionLabel.Name = "_unlockCaptionLabel";
            // 
            // _creatorCaptionLabel
            // 
            resources.ApplyResources(_creatorCaptionLabel, "_creatorCaptionLabel");
            _creatorCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _creatorCaptionLabel.Appearance.Options.UseForeColor = true;
            _creatorCaptionLabel.Name = "_creatorCaptionLabel";
            // 
            // _unlockButton
            // 
            resources.ApplyResources(this._unlockButton, "_unlockButton");
            this._unlockButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Flat;
            this._unlockButton.AutoHeight = false;
            this._unlockButton.Image = null;
            this._unlockButton.Name = "_unlockButton";
            this._unlockButton.Toggle2 = false;
            this._unlockButton.UseVisualStyleBackColor = true;
            this._unlockButton.Click += new System.EventHandler(this.unlockButtonClick);
            // 
            // _typeCaptionLabel
            // 
            resources.ApplyResources(_typeCaptionLabel, "_typeCaptionLabel");
            _typeCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _typeCaptionLabel.Appearance.Options.UseForeColor = true;
            _typeCaptionLabel.Name = "_typeCaptionLabel";
            // 
            // _leftPanel
            // 
            _leftPanel.Controls.Add(this._selectLink);
            _leftPanel.Controls.Add(this._availableComponentsListBox);
            _leftPanel.Controls.Add(this._componentTypeComboBox);
            _leftPanel.Controls.Add(_availableComponentsCaptionLabel);
            resources.ApplyResources(_leftPanel, "_leftPanel");
            _leftPanel.Name = "_leftPanel";
            // 
            // _selectLink
            // 
            resources.ApplyResources(this._selectLink, "_selectLink");
            this._selectLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(93)))), ((int)(((byte)(159)))));
            this._selectLink.Name = "_selectLink";
            this._selectLink.TabStop = true;
            this._selectLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.selectLinkLinkClicked);
            // 
            // _availableComponentsListBox
            // 
            resources.ApplyResources(this._availableComponentsListBox, "_availableComponentsListBox");
            this._availableComponentsListBox.Appearance.Options.UseTextOptions = true;
            this._availableComponentsListBox.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this._availableComponentsListBox.DisplayMember = "Name";
            this._availableComponentsListBox.LookAndFeel.UseDefaultLookAndFeel = false;
            this._availableComponentsListBox.LookAndFeel.UseWindowsXPTheme = true;
            this._availableComponentsListBox.Name = "_availableComponentsListBox";
            this._availableComponentsListBox.ValueMember = "ID";
            this._availableComponentsListBox.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.availableComponentsListBoxItemCheck);
            this._availableComponentsListBox.Enter += new System.EventHandler(this.availableComponentsListBoxEnter);
            this._availableComponentsListBox.SelectedValueChanged += new System.EventHandler(this.availableComponentsListBoxSelectedValueChanged);
            this._availableComponentsListBox.NotAllItemsChecked += new System.EventHandler(this.availableComponentsListBoxNotAllItemsChecked);
            // 
            // _componentTypeComboBox
            // 
            resources.ApplyResources(this._componentTypeComboBox, "_componentTypeComboBox");
            this._componentTypeComboBox.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Flat;
            this._componentTypeComboBox.DisplayMember = "Description";
            this._componentTypeComboBox.DropDownWidth = 162;
            this._componentTypeComboBox.FormattingEnabled = true;
            this._componentTypeComboBox.InactiveBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(186)))), ((int)(((byte)(186))))), System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(176)))), ((int)(((byte)(176))))));
            this._componentTypeComboBox.InactiveThumbBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(((int)(((byte)(149)))), ((int)(((byte)(149)))), ((int)(((byte)(149))))), System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(139)))), ((int)(((byte)(139))))));
            this._componentTypeComboBox.MouseOverBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242))))), System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(237)))), ((int)(((byte)(237))))));
            this._componentTypeComboBox.MouseOverThumbBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(((int)(((byte)(199)))), ((int)(((byte)(199)))), ((int)(((byte)(199))))), System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(189)))), ((int)(((byte)(189))))));
            this._componentTypeComboBox.Name = "_componentTypeComboBox";
            this._componentTypeComboBox.NextFocus = null;
            this._componentTypeComboBox.NormalBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(222)))), ((int)(((byte)(222))))), System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(212)))), ((int)(((byte)(212))))));
            this._componentTypeComboBox.NormalBorderTopLeftColor = System.Drawing.Color.White;
            this._componentTypeComboBox.NormalThumbBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(173)))), ((int)(((byte)(173))))), System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(163)))), ((int)(((byte)(163))))));
            this._componentTypeComboBox.PressedBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196))))), System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(186)))), ((int)(((byte)(186))))));
            this._componentTypeComboBox.PressedThumbBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(148)))), ((int)(((byte)(148))))), System.Drawing.Color.FromArgb(((int)(((byte)(138)))), ((int)(((byte)(138)))), ((int)(((byte)(138))))));
            this._componentTypeComboBox.ValueMember = "ID";
            this._componentTypeComboBox.SelectedValueChanged += new System.EventHandler(this.componentTypeComboBoxSelectedValueChanged);
            // 
            // _availableComponentsCaptionLabel
            // 
            _availableComponentsCaptionLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _availableComponentsCaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            _availableComponentsCaptionLabel.Appearance.Options.UseFont = true;
            _availableComponentsCaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(_availableComponentsCaptionLabel, "_availableComponentsCaptionLabel");
            _availableComponentsCaptionLabel.Name = "_availableComponentsCaptionLabel";
            // 
            // SelectComponentsToIncludePageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MinimumSize = new System.Drawing.Size(520, 380);
            this.Name = "SelectComponentsToIncludePageControl";
            this.Controls.SetChildIndex(this.DetailsLabel, 0);
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            ContentPanel.ResumeLayout(false);
            tableLayoutPanel.ResumeLayout(false);
            _rightPanel.ResumeLayout(false);
            _rightPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dependentComponentsListBox)).EndInit();
            _leftPanel.ResumeLayout(false);
            _leftPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._availableComponentsListBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
