namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.Preferences
{
	partial class OptionViewPreferenceControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				unsubscribeFromControls();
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
			this._preferencesTargetSelector = new QUAREVIA.Market.UI.Accessories.Preferences.PreferencesTargetSelector();
			this._customColorThemeEditor = new QUAREVIA.Market.UI.Accessories.Preferences.CustomColorThemeEditor();
			this._colorsPanel = new System.Windows.Forms.Panel();
			this._colorListBoxHeader = new System.Windows.Forms.Label();
			this._colorsListBox = new QUAREVIA.Framework.UI.Controls.ColorListBox.ColorListBox();
			this._preferencesTargetPanel = new System.Windows.Forms.Panel();
			this._settingsPanel = new System.Windows.Forms.Panel();
			this._fontSizeSelector = new QUAREVIA.Market.UI.Accessories.Preferences.FontSizeSelector();
			this._useHighContrastCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			this._useBackPriceColoringCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			this._useForePriceColoringCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			this._colorsPanel.SuspendLayout();
			this._preferencesTargetPanel.SuspendLayout();
			this._settingsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _preferencesTargetSelector
			// 
			this._preferencesTargetSelector.Dock = System.Windows.Forms.DockStyle.Fill;
			this._preferencesTargetSelector.Location = new System.Drawing.Point(0, 0);
			this._preferencesTargetSelector.Name = "_preferencesTargetSelector";
			this._preferencesTargetSelector.Size = new System.Drawing.Size(205, 121);
			this._preferencesTargetSelector.TabIndex = 1;
			this._preferencesTargetSelector.ToApplyToAllNewViewsOfType = false;
			// 
			// _customColorThemeEditor
			// 
			this._customColorThemeEditor.IsUserAllowedToAddRemoveColorThemes = false;
			this._customColorThemeEditor.Location = new System.Drawing.Point(3, 9);
			this._customColorThemeEditor.Name = "_customColorThemeEditor";
			this._customColorThemeEditor.SelectedColorThemeId = new System.Guid("00000000-0000-0000-0000-000000000000");
			this._customColorThemeEditor.Size = new System.Drawing.Size(206, 148);
			this._customColorThemeEditor.TabIndex = 0;
			// 
			// _colorsPanel
			// 
			this._colorsPanel.BackColor = System.Drawing.SystemColors.Control;
			this._colorsPanel.Controls.Add(this._colorListBoxHeader);
			this._colorsPanel.Controls.Add(this._colorsListBox);
			this._colorsPanel.Location = new System.Drawing.Point(4, 168);
			this._colorsPanel.Name = "_colorsPanel";
			this._colorsPanel.Size = new System.Drawing.Size(205, 184);
			this._colorsPanel.TabIndex = 2;
			// 
			// _colorListBoxHeader
			// 
			this._colorListBoxHeader.AutoSize = true;
			this._colorListBoxHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._colorListBoxHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
			this._colorListBoxHeader.Location = new System.Drawing.Point(3, 7);
			this._colorListBoxHeader.Name = "_colorListBoxHeader";
			this._colorListBoxHeader.Size = new System.Drawing.Size(111, 13);
			this._colorListBoxHeader.TabIndex = 1;
			this._colorListBoxHeader.Text = "Option View Colors";
			// 
			// _colorsListBox
			// 
			this._colorsListBox.ClickOnColorBox = false;
			this._colorsListBox.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this._colorsListBox.FormattingEnabled = true;
			this._colorsListBox.Location = new System.Drawing.Point(3, 25);
			this._colorsListBox.Name = "_colorsListBox";
			this._colorsListBox.Size = new System.Drawing.Size(199, 152);
			this._colorsListBox.TabIndex = 0;
			// 
			// _preferencesTargetPanel
			// 
			this._preferencesTargetPanel.BackColor = System.Drawing.SystemColors.Control;
			this._preferencesTargetPanel.Controls.Add(this._preferencesTargetSelector);
			this._preferencesTargetPanel.Location = new System.Drawing.Point(220, 9);
			this._preferencesTargetPanel.Name = "_preferencesTargetPanel";
			this._preferencesTargetPanel.Size = new System.Drawing.Size(205, 121);
			this._preferencesTargetPanel.TabIndex = 2;
			// 
			// _settingsPanel
			// 
			this._settingsPanel.BackColor = System.Drawing.SystemColors.Control;
			this._settingsPanel.Controls.Add(this._fontSizeSelector);
			this._settingsPanel.Controls.Add(this._useHighContrastCheckBox);
			this._settingsPanel.Controls.Add(this._useBackPriceColoringCheckBox);
			this._settingsPanel.Controls.Add(this._useForePriceColoringCheckBox);
			this._settingsPanel.Location = new System.Drawing.Point(220, 141);
			this._settingsPanel.Name = "_settingsPanel";
			this._settingsPanel.Size = new System.Drawing.Size(205, 211);
			this._settingsPanel.TabIndex = 2;
			// 
			// _fontSizeSelector
			// 
			this._fontSizeSelector.Location = new System.Drawing.Point(0, 75);
			this._fontSizeSelector.Name = "_fontSizeSelector";
			this._fontSizeSelector.Size = new System.Drawing.Size(180, 125);
			this._fontSizeSelector.TabIndex = 3;
			// 
			// _useHighContrastCheckBox
			// 
			this._useHighContrastCheckBox.AutoSize = true;
			this._useHighContrastCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
			this._useHighContrastCheckBox.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			this._useHighContrastCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._useHighContrastCheckBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
			this._useHighContrastCheckBox.Location = new System.Drawing.Point(3, 54);
			this._useHighContrastCheckBox.Name = "_useHighContrastCheckBox";
			this._useHighContrastCheckBox.Size = new System.Drawing.Size(174, 15);
			this._useHighContrastCheckBox.TabIndex = 0;
			this._useHighContrastCheckBox.Text = "Use high contrast text coloring";
			this._useHighContrastCheckBox.UseVisualStyleBackColor = true;
			// 
			// _useBackPriceColoringCheckBox
			// 
			this._useBackPriceColoringCheckBox.AutoSize = true;
			this._useBackPriceColoringCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
			this._useBackPriceColoringCheckBox.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			this._useBackPriceColoringCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._useBackPriceColoringCheckBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
			this._useBackPriceColoringCheckBox.Location = new System.Drawing.Point(3, 33);
			this._useBackPriceColoringCheckBox.Name = "_useBackPriceColoringCheckBox";
			this._useBackPriceColoringCheckBox.Size = new System.Drawing.Size(172, 15);
			this._useBackPriceColoringCheckBox.TabIndex = 0;
			this._useBackPriceColoringCheckBox.Text = "Use background price coloring";
			this._useBackPriceColoringCheckBox.UseVisualStyleBackColor = true;
			// 
			// _useForePriceColoringCheckBox
			// 
			this._useForePriceColoringCheckBox.AutoSize = true;
			this._useForePriceColoringCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
			this._useForePriceColoringCheckBox.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			this._useForePriceColoringCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._useForePriceColoringCheckBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
			this._useForePriceColoringCheckBox.Location = new System.Drawing.Point(3, 12);
			this._useForePriceColoringCheckBox.Name = "_useForePriceColoringCheckBox";
			this._useForePriceColoringCheckBox.Size = new System.Drawing.Size(169, 15);
			this._useForePriceColoringCheckBox.TabIndex = 0;
			this._useForePriceColoringCheckBox.Text = "Use foreground price coloring";
			this._useForePriceColoringCheckBox.UseVisualStyleBackColor = true;
			// 
			// OptionViewPreferenceControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this._preferencesTargetPanel);
			this.Controls.Add(this._settingsPanel);
			this.Controls.Add(this._colorsPanel);
			this.Controls.Add(this._customColorThemeEditor);
			this.Name = "OptionViewPreferenceControl";
			this.Size = new System.Drawing.Size(443, 364);
			this._colorsPanel.ResumeLayout(false);
			this._colorsPanel.PerformLayout();
			this._preferencesTargetPanel.ResumeLayout(false);
			this._settingsPanel.ResumeLayout(false);
			this._settingsPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private QUAREVIA.Market.UI.Accessories.Preferences.CustomColorThemeEditor _customColorThemeEditor;
		private QUAREVIA.Market.UI.Accessories.Preferences.PreferencesTargetSelector _preferencesTargetSelector;
		private System.Windows.Forms.Panel _colorsPanel;
		private System.Windows.Forms.Panel _preferencesTargetPanel;
		private System.Windows.Forms.Panel _settingsPanel;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _useForePriceColoringCheckBox;
		private QUAREVIA.Framework.UI.Controls.ColorListBox.ColorListBox _colorsListBox;
		private System.Windows.Forms.Label _colorListBoxHeader;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _useHighContrastCheckBox;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _useBackPriceColoringCheckBox;
		private QUAREVIA.Market.UI.Accessories.Preferences.FontSizeSelector _fontSizeSelector;
	}
}
