namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper.Preferences
{
    partial class FxQuoteboardViewPreferenceControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _symbolDisplayLabel;
        private Framework.UI.Controls.RadioButton.RadioButton _symbolAndDescriptionRadioButton;
        private Framework.UI.Controls.RadioButton.RadioButton _symbolDescriptionRadioButton;
        private Framework.UI.Controls.RadioButton.RadioButton _symbolRadioButton;
        private System.Windows.Forms.Label _netChangeLabel;
        private Framework.UI.Controls.RadioButton.RadioButton _netChangeRadioButton;
        private Framework.UI.Controls.RadioButton.RadioButton _netChangePercentRadioButton;
        private Framework.UI.Controls.CheckBox.CheckBox _requireSelectionBeforeTradingCheckBox;
        private System.Windows.Forms.Panel _symbolPanel;
        private System.Windows.Forms.Panel _netChangePanel;
        private System.Windows.Forms.Panel _contentPanel;
        private System.Windows.Forms.Label _contentHeaderLabel;
        private System.Windows.Forms.Label _titleLabel;
        private System.Windows.Forms.Panel _cardSizePanel;
        private System.Windows.Forms.Label _cardSizeLabel;
        private Framework.UI.Controls.RadioButton.RadioButton _largeCardSizeRadioButton;
        private Framework.UI.Controls.RadioButton.RadioButton _smallCardSizeRadioButton;

        private void InitializeComponent()
        {
            this._symbolDisplayLabel = new System.Windows.Forms.Label();
            this._symbolAndDescriptionRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            this._symbolDescriptionRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            this._symbolRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            this._netChangeLabel = new System.Windows.Forms.Label();
            this._netChangeRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            this._netChangePercentRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            this._requireSelectionBeforeTradingCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
            this._symbolPanel = new System.Windows.Forms.Panel();
            this._netChangePanel = new System.Windows.Forms.Panel();
            this._contentPanel = new System.Windows.Forms.Panel();
            this._contentHeaderLabel = new System.Windows.Forms.Label();
            this._titleLabel = new System.Windows.Forms.Label();
            this._cardSizePanel = new System.Windows.Forms.Panel();
            this._cardSizeLabel = new System.Windows.Forms.Label();
            this._largeCardSizeRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            this._smallCardSizeRadioButton = new QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton();
            this._symbolPanel.SuspendLayout();
            this._netChangePanel.SuspendLayout();
            this._contentPanel.SuspendLayout();
            this._cardSizePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _symbolDisplayLabel
            // 
            this._symbolDisplayLabel.AutoSize = true;
            this._symbolDisplayLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this._symbolDisplayLabel.Location = new System.Drawing.Point(5, 5);
            this._symbolDisplayLabel.Name = "_symbolDisplayLabel";
            this._symbolDisplayLabel.Size = new System.Drawing.Size(92, 13);
            this._symbolDisplayLabel.TabIndex = 0;
            this._symbolDisplayLabel.Text = "Symbol display";
            // 
            // _symbolAndDescriptionRadioButton
            // 
            this._symbolAndDescriptionRadioButton.AutoSize = true;
            this._symbolAndDescriptionRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._symbolAndDescriptionRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._symbolAndDescriptionRadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._symbolAndDescriptionRadioButton.Location = new System.Drawing.Point(5, 23);
            this._symbolAndDescriptionRadioButton.Name = "_symbolAndDescriptionRadioButton";
            this._symbolAndDescriptionRadioButton.Size = new System.Drawing.Size(179, 15);
            this._symbolAndDescriptionRadioButton.TabIndex = 1;
            this._symbolAndDescriptionRadioButton.TabStop = true;
            this._symbolAndDescriptionRadioButton.Text = "Symbol Description and Symbol";
            this._symbolAndDescriptionRadioButton.UseVisualStyleBackColor = true;
            // 
            // _symbolDescriptionRadioButton
            // 
            this._symbolDescriptionRadioButton.AutoSize = true;
            this._symbolDescriptionRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._symbolDescriptionRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._symbolDescriptionRadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._symbolDescriptionRadioButton.Location = new System.Drawing.Point(5, 41);
            this._symbolDescriptionRadioButton.Name = "_symbolDescriptionRadioButton";
            this._symbolDescriptionRadioButton.Size = new System.Drawing.Size(117, 15);
            this._symbolDescriptionRadioButton.TabIndex = 1;
            this._symbolDescriptionRadioButton.TabStop = true;
            this._symbolDescriptionRadioButton.Text = "Symbol Description";
            this._symbolDescriptionRadioButton.UseVisualStyleBackColor = true;
            // 
            // _symbolRadioButton
            // 
            this._symbolRadioButton.AutoSize = true;
            this._symbolRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._symbolRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._symbolRadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._symbolRadioButton.Location = new System.Drawing.Point(5, 59);
            this._symbolRadioButton.Name = "_symbolRadioButton";
            this._symbolRadioButton.Size = new System.Drawing.Size(58, 15);
            this._symbolRadioButton.TabIndex = 1;
            this._symbolRadioButton.TabStop = true;
            this._symbolRadioButton.Text = "Symbol";
            this._symbolRadioButton.UseVisualStyleBackColor = true;
            // 
            // _netChangeLabel
            // 
            this._netChangeLabel.AutoSize = true;
            this._netChangeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this._netChangeLabel.Location = new System.Drawing.Point(5, 10);
            this._netChangeLabel.Name = "_netChangeLabel";
            this._netChangeLabel.Size = new System.Drawing.Size(114, 13);
            this._netChangeLabel.TabIndex = 0;
            this._netChangeLabel.Text = "Net Change display";
            // 
            // _netChangeRadioButton
            // 
            this._netChangeRadioButton.AutoSize = true;
            this._netChangeRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._netChangeRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._netChangeRadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._netChangeRadioButton.Location = new System.Drawing.Point(5, 28);
            this._netChangeRadioButton.Name = "_netChangeRadioButton";
            this._netChangeRadioButton.Size = new System.Drawing.Size(78, 15);
            this._netChangeRadioButton.TabIndex = 1;
            this._netChangeRadioButton.TabStop = true;
            this._netChangeRadioButton.Text = "Net change";
            this._netChangeRadioButton.UseVisualStyleBackColor = true;
            // 
            // _netChangePercentRadioButton
            // 
            this._netChangePercentRadioButton.AutoSize = true;
            this._netChangePercentRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._netChangePercentRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._netChangePercentRadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._netChangePercentRadioButton.Location = new System.Drawing.Point(5, 46);
            this._netChangePercentRadioButton.Name = "_netChangePercentRadioButton";
            this._netChangePercentRadioButton.Size = new System.Drawing.Size(93, 15);
            this._netChangePercentRadioButton.TabIndex = 1;
            this._netChangePercentRadioButton.TabStop = true;
            this._netChangePercentRadioButton.Text = "Net change %";
            this._netChangePercentRadioButton.UseVisualStyleBackColor = true;
            // 
            // _requireSelectionBeforeTradingCheckBox
            // 
            this._requireSelectionBeforeTradingCheckBox.AutoSize = true;
            this._requireSelectionBeforeTradingCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._requireSelectionBeforeTradingCheckBox.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._requireSelectionBeforeTradingCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._requireSelectionBeforeTradingCheckBox.Location = new System.Drawing.Point(3, 248);
            this._requireSelectionBeforeTradingCheckBox.Name = "_requireSelectionBeforeTradingCheckBox";
            this._requireSelectionBeforeTradingCheckBox.Size = new System.Drawing.Size(181, 15);
            this._requireSelectionBeforeTradingCheckBox.TabIndex = 2;
            this._requireSelectionBeforeTradingCheckBox.Text = "Require selection before trading";
            this._requireSelectionBeforeTradingCheckBox.UseVisualStyleBackColor = true;
            // 
            // _symbolPanel
            // 
            this._symbolPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._symbolPanel.Controls.Add(this._symbolDisplayLabel);
            this._symbolPanel.Controls.Add(this._symbolAndDescriptionRadioButton);
            this._symbolPanel.Controls.Add(this._symbolDescriptionRadioButton);
            this._symbolPanel.Controls.Add(this._symbolRadioButton);
            this._symbolPanel.Location = new System.Drawing.Point(0, 39);
            this._symbolPanel.Margin = new System.Windows.Forms.Padding(0);
            this._symbolPanel.Name = "_symbolPanel";
            this._symbolPanel.Size = new System.Drawing.Size(410, 75);
            this._symbolPanel.TabIndex = 3;
            // 
            // _netChangePanel
            // 
            this._netChangePanel.Controls.Add(this._netChangeLabel);
            this._netChangePanel.Controls.Add(this._netChangeRadioButton);
            this._netChangePanel.Controls.Add(this._netChangePercentRadioButton);
            this._netChangePanel.Location = new System.Drawing.Point(0, 114);
            this._netChangePanel.Margin = new System.Windows.Forms.Padding(0);
            this._netChangePanel.Name = "_netChangePanel";
            this._netChangePanel.Size = new System.Drawing.Size(410, 70);
            this._netChangePanel.TabIndex = 3;
            // 
            // _contentPanel
            // 
            this._contentPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this._contentPanel.Controls.Add(this._contentHeaderLabel);
            this._contentPanel.Controls.Add(this._symbolPanel);
            this._contentPanel.Controls.Add(this._netChangePanel);
            this._contentPanel.Controls.Add(this._cardSizePanel);
            this._contentPanel.Controls.Add(this._requireSelectionBeforeTradingCheckBox);
            this._contentPanel.Location = new System.Drawing.Point(10, 25);
            this._contentPanel.Name = "_contentPanel";
            this._contentPanel.Size = new System.Drawing.Size(410, 274);
            this._contentPanel.TabIndex = 4;
            // 
            // _contentHeaderLabel
            // 
            this._contentHeaderLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this._contentHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this._contentHeaderLabel.Location = new System.Drawing.Point(5, 4);
            this._contentHeaderLabel.Name = "_contentHeaderLabel";
            this._contentHeaderLabel.Size = new System.Drawing.Size(403, 28);
            this._contentHeaderLabel.TabIndex = 4;
            this._contentHeaderLabel.Text = "Select display elements for ALL instances of Split Quote Board displays";
            // 
            // _titleLabel
            // 
            this._titleLabel.AutoSize = true;
            this._titleLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this._titleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(66)))), ((int)(((byte)(66)))));
            this._titleLabel.Location = new System.Drawing.Point(15, 5);
            this._titleLabel.Name = "_titleLabel";
            this._titleLabel.Size = new System.Drawing.Size(50, 14);
            this._titleLabel.TabIndex = 5;
            this._titleLabel.Text = "Display";
            // 
            // _cardSizePanel
            // 
            this._cardSizePanel.Controls.Add(this._cardSizeLabel);
            this._cardSizePanel.Controls.Add(this._largeCardSizeRadioButton);
            this._cardSizePanel.Controls.Add(this._smallCardSizeRadioButton);
            this._cardSizePanel.Location = new System.Drawing.Point(0, 184);
            this._cardSizePanel.Margin = new System.Windows.Forms.Padding(0);
            this._cardSizePanel.Name = "_cardSizePanel";
            this._cardSizePanel.Size = new System.Drawing.Size(410, 61);
            this._cardSizePanel.TabIndex = 3;
            // 
            // _cardSizeLabel
            // 
            this._cardSizeLabel.AutoSize = true;
            this._cardSizeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this._cardSizeLabel.Location = new System.Drawing.Point(5, 4);
            this._cardSizeLabel.Name = "_cardSizeLabel";
            this._cardSizeLabel.Size = new System.Drawing.Size(30, 13);
            this._cardSizeLabel.TabIndex = 0;
            this._cardSizeLabel.Text = "Size";
            // 
            // _largeCardSizeRadioButton
            // 
            this._largeCardSizeRadioButton.AutoSize = true;
            this._largeCardSizeRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._largeCardSizeRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._largeCardSizeRadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._largeCardSizeRadioButton.Location = new System.Drawing.Point(5, 22);
            this._largeCardSizeRadioButton.Name = "_largeCardSizeRadioButton";
            this._largeCardSizeRadioButton.Size = new System.Drawing.Size(49, 15);
            this._largeCardSizeRadioButton.TabIndex = 1;
            this._largeCardSizeRadioButton.TabStop = true;
            this._largeCardSizeRadioButton.Text = "Large";
            this._largeCardSizeRadioButton.UseVisualStyleBackColor = true;
            // 
            // _smallCardSizeRadioButton
            // 
            this._smallCardSizeRadioButton.AutoSize = true;
            this._smallCardSizeRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this._smallCardSizeRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._smallCardSizeRadioButton.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._smallCardSizeRadioButton.Location = new System.Drawing.Point(5, 40);
            this._smallCardSizeRadioButton.Name = "_smallCardSizeRadioButton";
            this._smallCardSizeRadioButton.Size = new System.Drawing.Size(48, 15);
            this._smallCardSizeRadioButton.TabIndex = 1;
            this._smallCardSizeRadioButton.TabStop = true;
            this._smallCardSizeRadioButton.Text = "Small";
            this._smallCardSizeRadioButton.UseVisualStyleBackColor = true;
            // 
            // FxQuoteboardViewPreferenceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._titleLabel);
            this.Controls.Add(this._contentPanel);
            this.Name = "FxQuoteboardViewPreferenceControl";
            this.Size = new System.Drawing.Size(430, 309);
            this._symbolPanel.ResumeLayout(false);
            this._symbolPanel.PerformLayout();
            this._netChangePanel.ResumeLayout(false);
            this._netChangePanel.PerformLayout();
            this._contentPanel.ResumeLayout(false);
            this._contentPanel.PerformLayout();
            this._cardSizePanel.ResumeLayout(false);
            this._cardSizePanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
