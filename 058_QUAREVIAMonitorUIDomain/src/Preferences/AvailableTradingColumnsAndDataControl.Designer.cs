using System.ComponentModel;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.CheckBox;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.RadioButton;
using CheckBox = QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox;
using RadioButton = QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton;

namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
    partial class AvailableTradingColumnsAndDataControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._availableTradingColumnsAndDataLabel = new Label();
            this._showHighAndLowForCheckBox = new CheckBox();
            this._dayRadioButton = new RadioButton();
            this._currentSessionRadioButton = new RadioButton();
            this._highlightAverageFillPriceCheckBox = new CheckBox();
            this._useImpliedColoringCheckBox = new CheckBox();
            this.SuspendLayout();
            // 
            // _availableTradingColumnsAndDataLabel
            // 
            this._availableTradingColumnsAndDataLabel.AutoSize = true;
            this._availableTradingColumnsAndDataLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this._availableTradingColumnsAndDataLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this._availableTradingColumnsAndDataLabel.Location = new System.Drawing.Point(0, 0);
            this._availableTradingColumnsAndDataLabel.Name = "_availableTradingColumnsAndDataLabel";
            this._availableTradingColumnsAndDataLabel.Size = new System.Drawing.Size(162, 13);
            this._availableTradingColumnsAndDataLabel.TabIndex = 0;
            this._availableTradingColumnsAndDataLabel.Text = "Available columns and data";
            // 
            // _showHighAndLowForCheckBox
            // 
            this._showHighAndLowForCheckBox.AutoSize = true;
            this._showHighAndLowForCheckBox.Checked = true;
            this._showHighAndLowForCheckBox.CheckState = CheckState.Checked;
            this._showHighAndLowForCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
            this._showHighAndLowForCheckBox.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this._showHighAndLowForCheckBox.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this._showHighAndLowForCheckBox.Location = new System.Drawing.Point(18, 18);
            this._showHighAndLowForCheckBox.Name = "_showHighAndLowForCheckBox";
            this._showHighAndLowForCheckBox.Size = new System.Drawing.Size(134, 15);
            this._showHighAndLowForCheckBox.TabIndex = 1;
            this._showHighAndLowForCheckBox.Text = "Show high and low for";
            this._showHighAndLowForCheckBox.UseVisualStyleBackColor = true;
            this._showHighAndLowForCheckBox.CheckedChanged += onShowHighLowIndicationCheckBoxCheckedChanged;
            // 
            // _dayRadioButton
            // 
            this._dayRadioButton.AutoSize = true;
            this._dayRadioButton.Checked = true;
            this._dayRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
            this._dayRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this._dayRadioButton.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this._dayRadioButton.Location = new System.Drawing.Point(36, 36);
            this._dayRadioButton.Name = "_dayRadioButton";
            this._dayRadioButton.Size = new System.Drawing.Size(40, 15);
            this._dayRadioButton.TabIndex = 2;
            this._dayRadioButton.TabStop = true;
            this._dayRadioButton.Text = "Day";
            this._dayRadioButton.UseVisualStyleBackColor = true;
            // 
            // _currentSessionRadioButton
            // 
            this._currentSessionRadioButton.AutoSize = true;
            this._currentSessionRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
            this._currentSessionRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this._currentSessionRadioButton.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this._currentSessionRadioButton.Location = new System.Drawing.Point(36, 54);
            this._currentSessionRadioButton.Name = "_currentSessionRadioButton";
            this._currentSessionRadioButton.Size = new System.Drawing.Size(99, 15);
            this._currentSessionRadioButton.TabIndex = 3;
            this._currentSessionRadioButton.TabStop = true;
            this._currentSessionRadioButton.Text = "Current Session";
            this._currentSessionRadioButton.UseVisualStyleBackColor = true;
            // 
            // _highlightAverageFillPriceCheckBox
            // 
            this._highlightAverageFillPriceCheckBox.AutoSize = true;
            this._highlightAverageFillPriceCheckBox.Checked = true;
            this._highlightAverageFillPriceCheckBox.CheckState = CheckState.Checked;
            this._highlightAverageFillPriceCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
            this._highlightAverageFillPriceCheckBox.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this._highlightAverageFillPriceCheckBox.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this._highlightAverageFillPriceCheckBox.Location = new System.Drawing.Point(16, 75);
            this._highlightAverageFillPriceCheckBox.Name = "_highlightAverageFillPriceCheckBox";
            this._highlightAverageFillPriceCheckBox.Size = new System.Drawing.Size(151, 15);
            this._highlightAverageFillPriceCheckBox.TabIndex = 4;
            this._highlightAverageFillPriceCheckBox.Text = "Highlight average fill price";
            this._highlightAverageFillPriceCheckBox.UseVisualStyleBackColor = true;
            this._highlightAverageFillPriceCheckBox.CheckedChanged += onShowAverageFillPriceIndicationCheckBoxCheckedChanged;
            // 
            // _useImpliedColoringCheckBox
            // 
            this._useImpliedColoringCheckBox.AutoSize = true;
            this._useImpliedColoringCheckBox.Checked = true;
            this._useImpliedColoringCheckBox.CheckState = CheckState.Checked;
            this._useImpliedColoringCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
            this._useImpliedColoringCheckBox.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this._useImpliedColoringCheckBox.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this._useImpliedColoringCheckBox.Location = new System.Drawing.Point(16, 95);
            this._useImpliedColoringCheckBox.Name = "_useImpliedColoringCheckBox";
            this._useImpliedColoringCheckBox.Size = new System.Drawing.Size(277, 15);
            this._useImpliedColoringCheckBox.TabIndex = 5;
            this._useImpliedColoringCheckBox.Text = "Use implied coloring for price and volume columns";
            this._useImpliedColoringCheckBox.UseVisualStyleBackColor = true;
            this._useImpliedColoringCheckBox.CheckedChanged += onUseImpliedColoringCheckBoxCheckedChanged;
            // 
            // AvailableTradingColumnsAndDataControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add((Control)this._showHighAndLowForCheckBox);
            this.Controls.Add((Control)this._dayRadioButton);
            this.Controls.Add((Control)this._currentSessionRadioButton);
            this.Controls.Add((Control)this._useImpliedColoringCheckBox);
            this.Controls.Add((Control)this._highlightAverageFillPriceCheckBox);
            this.Controls.Add((Control)this._availableTradingColumnsAndDataLabel);
            this.Name = "AvailableTradingColumnsAndDataControl";
            this.Size = new System.Drawing.Size(295, 116);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Label _availableTradingColumnsAndDataLabel;
        private CheckBox _showHighAndLowForCheckBox;
        private RadioButton _dayRadioButton;
        private RadioButton _currentSessionRadioButton;
        private CheckBox _highlightAverageFillPriceCheckBox;
        private CheckBox _useImpliedColoringCheckBox;
    }
}
