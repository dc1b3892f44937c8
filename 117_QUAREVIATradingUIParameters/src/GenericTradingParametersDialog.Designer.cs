namespace QUAREVIA.Trading.UI.Parameters
{
	partial class GenericTradingParametersDialog
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel _modelViewWrapperPanel;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _applyToAllTradingInterfacesCheckBox;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _changeQFormulaDefaultsCheckBox;
		private SymbolLabel _symbolText;
		private QUAREVIA.Framework.UI.Controls.Button.Button _qFormulaButton;
		private QUAREVIA.Framework.UI.Controls.Button.Button _okButton;
		private QUAREVIA.Framework.UI.Controls.Button.Button _applyButton;
		private QUAREVIA.Framework.UI.Controls.Button.Button _cancelButton;
		private QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip _fontContextMenu;
		private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _fontMenuItemCaption;
		private QUAREVIA.Framework.UI.Controls.Menu.ToolStripSeparator _fontMenuSizesSeparator;
		private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _fontMenuItemExtraSmall;
		private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _fontMenuItemSmall;
		private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _fontMenuItemMedium;
		private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _fontMenuItemLarge;
		private QUAREVIA.Framework.UI.Controls.Menu.ToolStripSeparator _fontMenuExecutionPatternSeparator;
		private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _fontMenuItemCopyExecutionPattern;
		private QUAREVIA.Framework.UI.Controls.ToolTip.ToolTip _toolTip;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.TableLayoutPanel dialogActionButtons;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericTradingParametersDialog));
			this._changeQFormulaDefaultsCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			this._qFormulaButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this._applyToAllTradingInterfacesCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			this._okButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this._cancelButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this._applyButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this._fontMenuSizesSeparator = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripSeparator();
			this._fontMenuItemCaption = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
			this._fontMenuItemExtraSmall = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
			this._fontMenuItemSmall = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
			this._fontMenuItemMedium = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
			this._fontMenuItemLarge = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
			this._fontMenuExecutionPatternSeparator = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripSeparator();
			this._fontMenuItemCopyExecutionPattern = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
			this._fontContextMenu = new QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip(this.components);
			this._modelViewWrapperPanel = new System.Windows.Forms.Panel();
			this._symbolText = new SymbolLabel();
			this._toolTip = new QUAREVIA.Framework.UI.Controls.ToolTip.ToolTip(this.components);
			dialogActionButtons = new System.Windows.Forms.TableLayoutPanel();
			QUAREVIA.Framework.UI.Controls.Separator.Separator bottomSeparator = new QUAREVIA.Framework.UI.Controls.Separator.Separator();
			dialogActionButtons.SuspendLayout();
			this._fontContextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// dialogActionButtons
			// 
			dialogActionButtons.AutoSize = true;
			dialogActionButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			dialogActionButtons.ColumnCount = 7;
			dialogActionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			dialogActionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			dialogActionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			dialogActionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			dialogActionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			dialogActionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			dialogActionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			dialogActionButtons.Controls.Add(this._changeQFormulaDefaultsCheckBox, 0, 0);
			dialogActionButtons.Controls.Add(this._qFormulaButton, 1, 0);
			dialogActionButtons.Controls.Add(this._applyToAllTradingInterfacesCheckBox, 2, 0);
			dialogActionButtons.Controls.Add(this._okButton, 4, 0);
			dialogActionButtons.Controls.Add(this._cancelButton, 5, 0);
			dialogActionButtons.Controls.Add(this._applyButton, 6, 0);
			dialogActionButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			dialogActionButtons.Location = new System.Drawing.Point(0, 650);
			dialogActionButtons.Margin = new System.Windows.Forms.Padding(0);
			dialogActionButtons.Name = "dialogActionButtons";
			dialogActionButtons.Padding = new System.Windows.Forms.Padding(4, 2, 4, 4);
			dialogActionButtons.RowCount = 1;
			dialogActionButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			dialogActionButtons.Size = new System.Drawing.Size(301, 29);
			dialogActionButtons.TabIndex = 4;
			// 
			// _changeQFormulaDefaultsCheckBox
			// 
			this._changeQFormulaDefaultsCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this._changeQFormulaDefaultsCheckBox.AutoSize = true;
			this._changeQFormulaDefaultsCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
			this._changeQFormulaDefaultsCheckBox.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
			this._changeQFormulaDefaultsCheckBox.Location = new System.Drawing.Point(6, 2);
			this._changeQFormulaDefaultsCheckBox.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._changeQFormulaDefaultsCheckBox.Name = "_changeQFormulaDefaultsCheckBox";
			this._changeQFormulaDefaultsCheckBox.Size = new System.Drawing.Size(17, 23);
			this._changeQFormulaDefaultsCheckBox.TabIndex = 5;
			this._changeQFormulaDefaultsCheckBox.UseVisualStyleBackColor = true;
			// 
			// _qFormulaButton
			// 
			this._qFormulaButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this._qFormulaButton.AutoSize = true;
			this._qFormulaButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._qFormulaButton.AutoWidth = true;
			this._qFormulaButton.Image = null;
			this._qFormulaButton.Location = new System.Drawing.Point(27, 2);
			this._qFormulaButton.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._qFormulaButton.Name = "_qFormulaButton";
			this._qFormulaButton.Padding = new System.Windows.Forms.Padding(8, 3, 8, 2);
			this._qFormulaButton.ShowDefaultCues = false;
			this._qFormulaButton.Size = new System.Drawing.Size(67, 23);
			this._qFormulaButton.TabIndex = 6;
			this._qFormulaButton.Text = "QFormula";
			this._qFormulaButton.Toggle2 = false;
			this._qFormulaButton.UseVisualStyleBackColor = true;
			// 
			// _applyToAllTradingInterfacesCheckBox
			// 
			this._applyToAllTradingInterfacesCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this._applyToAllTradingInterfacesCheckBox.AutoSize = true;
			this._applyToAllTradingInterfacesCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
			this._applyToAllTradingInterfacesCheckBox.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
			this._applyToAllTradingInterfacesCheckBox.Image = (System.Drawing.Image)resources.GetObject("_applyToAllTradingInterfacesCheckBox.Image");
			this._applyToAllTradingInterfacesCheckBox.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._applyToAllTradingInterfacesCheckBox.Location = new System.Drawing.Point(98, 2);
			this._applyToAllTradingInterfacesCheckBox.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._applyToAllTradingInterfacesCheckBox.MinimumSize = new System.Drawing.Size(38, 0);
			this._applyToAllTradingInterfacesCheckBox.Name = "_applyToAllTradingInterfacesCheckBox";
			this._applyToAllTradingInterfacesCheckBox.Size = new System.Drawing.Size(38, 23);
			this._applyToAllTradingInterfacesCheckBox.TabIndex = 7;
			this._applyToAllTradingInterfacesCheckBox.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			this._okButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._okButton.Image = null;
			this._okButton.Location = new System.Drawing.Point(143, 2);
			this._okButton.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this._okButton.Name = "_okButton";
			this._okButton.Padding = new System.Windows.Forms.Padding(8, 3, 8, 2);
			this._okButton.ShowDefaultCues = false;
			this._okButton.Size = new System.Drawing.Size(50, 23);
			this._okButton.TabIndex = 8;
			this._okButton.Text = "OK";
			this._okButton.Toggle2 = false;
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this.handleOKClick);
			// 
			// _cancelButton
			// 
			this._cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._cancelButton.Image = null;
			this._cancelButton.Location = new System.Drawing.Point(195, 2);
			this._cancelButton.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Padding = new System.Windows.Forms.Padding(8, 3, 8, 2);
			this._cancelButton.ShowDefaultCues = false;
			this._cancelButton.Size = new System.Drawing.Size(50, 23);
			this._cancelButton.TabIndex = 9;
			this._cancelButton.Text = "Cancel";
			this._cancelButton.Toggle2 = false;
			this._cancelButton.UseVisualStyleBackColor = true;
			this._cancelButton.Click += new System.EventHandler(this.handleCancelClick);
			// 
			// _applyButton
			// 
			this._applyButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._applyButton.Image = null;
			this._applyButton.Location = new System.Drawing.Point(247, 2);
			this._applyButton.Margin = new System.Windows.Forms.Padding(0);
			this._applyButton.Name = "_applyButton";
			this._applyButton.Padding = new System.Windows.Forms.Padding(8, 3, 8, 2);
			this._applyButton.ShowDefaultCues = false;
			this._applyButton.Size = new System.Drawing.Size(50, 23);
			this._applyButton.TabIndex = 10;
			this._applyButton.Text = "Apply";
			this._applyButton.Toggle2 = false;
			this._applyButton.UseVisualStyleBackColor = true;
			this._applyButton.Click += new System.EventHandler(this.handleApplyClick);
			// 
			// bottomSeparator
			// 
			bottomSeparator.BackColor = System.Drawing.Color.Black;
			bottomSeparator.Dock = System.Windows.Forms.DockStyle.Bottom;
			bottomSeparator.Location = new System.Drawing.Point(0, 649);
			bottomSeparator.Name = "bottomSeparator";
			bottomSeparator.Size = new System.Drawing.Size(301, 1);
			bottomSeparator.TabIndex = 3;
			// 
			// _fontMenuSizesSeparator
			// 
			this._fontMenuSizesSeparator.Name = "_fontMenuSizesSeparator";
			this._fontMenuSizesSeparator.Padding = new System.Windows.Forms.Padding(3, 0, 4, 0);
			this._fontMenuSizesSeparator.Size = new System.Drawing.Size(160, 1);
			// 
			// _fontMenuItemCaption
			// 
			this._fontMenuItemCaption.Enabled = false;
			this._fontMenuItemCaption.Name = "_fontMenuItemCaption";
			this._fontMenuItemCaption.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
			this._fontMenuItemCaption.Size = new System.Drawing.Size(162, 18);
			this._fontMenuItemCaption.Text = "Font size:";
			this._fontMenuItemCaption.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
			// 
			// _fontMenuItemExtraSmall
			// 
			this._fontMenuItemExtraSmall.Name = "_fontMenuItemExtraSmall";
			this._fontMenuItemExtraSmall.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
			this._fontMenuItemExtraSmall.Size = new System.Drawing.Size(162, 18);
			this._fontMenuItemExtraSmall.Text = "Extra small";
			this._fontMenuItemExtraSmall.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
			// 
			// _fontMenuItemSmall
			// 
			this._fontMenuItemSmall.Name = "_fontMenuItemSmall";
			this._fontMenuItemSmall.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
			this._fontMenuItemSmall.Size = new System.Drawing.Size(162, 18);
			this._fontMenuItemSmall.Text = "Small";
			this._fontMenuItemSmall.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
			// 
			// _fontMenuItemMedium
			// 
			this._fontMenuItemMedium.Name = "_fontMenuItemMedium";
			this._fontMenuItemMedium.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
			this._fontMenuItemMedium.Size = new System.Drawing.Size(162, 18);
			this._fontMenuItemMedium.Text = "Medium";
			this._fontMenuItemMedium.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
			// 
			// _fontMenuItemLarge
			// 
			this._fontMenuItemLarge.Name = "_fontMenuItemLarge";
			this._fontMenuItemLarge.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
			this._fontMenuItemLarge.Size = new System.Drawing.Size(162, 18);
			this._fontMenuItemLarge.Text = "Large";
			this._fontMenuItemLarge.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
			// 
			// _fontMenuExecutionPatternSeparator
			// 
			this._fontMenuExecutionPatternSeparator.Name = "_fontMenuExecutionPatternSeparator";
			this._fontMenuExecutionPatternSeparator.Padding = new System.Windows.Forms.Padding(3, 0, 4, 0);
			this._fontMenuExecutionPatternSeparator.Size = new System.Drawing.Size(160, 1);
			this._fontMenuExecutionPatternSeparator.Visible = false;
			// 
			// _fontMenuItemCopyExecutionPattern
			// 
			this._fontMenuItemCopyExecutionPattern.Name = "_fontMenuItemCopyExecutionPattern";
			this._fontMenuItemCopyExecutionPattern.Padding = new System.Windows.Forms.Padding(3, 1, 2, 1);
			this._fontMenuItemCopyExecutionPattern.Size = new System.Drawing.Size(162, 18);
			this._fontMenuItemCopyExecutionPattern.Text = "Copy Execution Pattern";
			this._fontMenuItemCopyExecutionPattern.TextMargin = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this._fontMenuItemCopyExecutionPattern.Visible = false;
			// 
			// _fontContextMenu
			// 
			this._fontContextMenu.DropShadowEnabled = false;
			this._fontContextMenu.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this._fontContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._fontMenuItemCaption,
				this._fontMenuSizesSeparator,
				this._fontMenuItemExtraSmall,
				this._fontMenuItemSmall,
				this._fontMenuItemMedium,
				this._fontMenuItemLarge,
				this._fontMenuExecutionPatternSeparator,
				this._fontMenuItemCopyExecutionPattern});
			this._fontContextMenu.Name = "dropDownMenu";
			this._fontContextMenu.Size = new System.Drawing.Size(164, 113);
			this._fontContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.handleFontContextMenuItemClicked);
			// 
			// _modelViewWrapperPanel
			// 
			this._modelViewWrapperPanel.AutoSize = true;
			this._modelViewWrapperPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._modelViewWrapperPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._modelViewWrapperPanel.Location = new System.Drawing.Point(0, 24);
			this._modelViewWrapperPanel.Margin = new System.Windows.Forms.Padding(0);
			this._modelViewWrapperPanel.Name = "_modelViewWrapperPanel";
			this._modelViewWrapperPanel.Size = new System.Drawing.Size(301, 625);
			this._modelViewWrapperPanel.TabIndex = 2;
			// 
			// _symbolText
			// 
			this._symbolText.AutoEllipsis = true;
			this._symbolText.Dock = System.Windows.Forms.DockStyle.Top;
			this._symbolText.Location = new System.Drawing.Point(0, 0);
			this._symbolText.Margin = new System.Windows.Forms.Padding(0);
			this._symbolText.Name = "_symbolText";
			this._symbolText.Padding = new System.Windows.Forms.Padding(1, 7, 4, 4);
			this._symbolText.Size = new System.Drawing.Size(301, 24);
			this._symbolText.TabIndex = 1;
			this._symbolText.EllipsisToolTipRequested += new System.EventHandler(this.handleSymbolTextEllipsisToolTipRequested);
			// 
			// _toolTip
			// 
			this._toolTip.InitialDelay = 1000;
			this._toolTip.MaxWidth = int.MaxValue;
			this._toolTip.Padding = new System.Windows.Forms.Padding(2);
			this._toolTip.PopUpDelay = int.MaxValue;
			this._toolTip.ShowAlways = true;
			// 
			// GenericTradingParametersDialog
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(301, 679);
			this.ContextMenuStrip = this._fontContextMenu;
			this.Controls.Add(this._modelViewWrapperPanel);
			this.Controls.Add(bottomSeparator);
			this.Controls.Add(dialogActionButtons);
			this.Controls.Add(this._symbolText);
			this.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GenericTradingParametersDialog";
			this.ShowInTaskbar = false;
			this.Text = "Set Up Trading Parameters";
			this.Load += new System.EventHandler(this.handleLoad);
			dialogActionButtons.ResumeLayout(false);
			dialogActionButtons.PerformLayout();
			this._fontContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
