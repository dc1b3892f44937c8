namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
  partial class TradingDisplayPreferencesControl
  {
    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._allowDifferentTradingAccountsForEachTabCheckBox = new System.Windows.Forms.CheckBox();
      this._orderPlacementMethodsControl = new QUAREVIA.Monitor.UI.Domain.Preferences.OrderPlacementMethodsControl();
      this._availableTradingColumnsAndDataControl = new AvailableTradingColumnsAndDataControl();
      this.SuspendLayout();
      // 
      // _allowDifferentTradingAccountsForEachTabCheckBox
      // 
      this._allowDifferentTradingAccountsForEachTabCheckBox.AutoSize = true;
      this._allowDifferentTradingAccountsForEachTabCheckBox.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
      this._allowDifferentTradingAccountsForEachTabCheckBox.Location = new System.Drawing.Point(6, 5);
      this._allowDifferentTradingAccountsForEachTabCheckBox.Name = "_allowDifferentTradingAccountsForEachTabCheckBox";
      this._allowDifferentTradingAccountsForEachTabCheckBox.Size = new System.Drawing.Size(241, 17);
      this._allowDifferentTradingAccountsForEachTabCheckBox.TabIndex = 1;
      this._allowDifferentTradingAccountsForEachTabCheckBox.Text = "Allow different trading accounts for each tab";
      this._allowDifferentTradingAccountsForEachTabCheckBox.UseVisualStyleBackColor = true;
      // 
      // _orderPlacementMethodsControl
      // 
      this._orderPlacementMethodsControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
      this._orderPlacementMethodsControl.IsFastClickEnabled = true;
      this._orderPlacementMethodsControl.IsMiddleClickEnabled = false;
      this._orderPlacementMethodsControl.IsSweepModeEnabled = false;
      this._orderPlacementMethodsControl.Location = new System.Drawing.Point(3, 147);
      this._orderPlacementMethodsControl.Name = "_orderPlacementMethodsControl";
      this._orderPlacementMethodsControl.Size = new System.Drawing.Size(289, 98);
      this._orderPlacementMethodsControl.TabIndex = 3;
      // 
      // _availableTradingColumnsAndDataControl
      // 
      this._availableTradingColumnsAndDataControl.Location = new System.Drawing.Point(3, 28);
      this._availableTradingColumnsAndDataControl.Name = "_availableTradingColumnsAndDataControl";
      this._availableTradingColumnsAndDataControl.Size = new System.Drawing.Size(297, 115);
      this._availableTradingColumnsAndDataControl.TabIndex = 2;
      this._availableTradingColumnsAndDataControl.ToShowAverageFillPriceIndication = true;
      this._availableTradingColumnsAndDataControl.ToShowHighLowIndication = true;
      this._availableTradingColumnsAndDataControl.ToUseImpliedColoring = true;
      // 
      // TradingDisplayPreferencesControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
      this.Controls.Add(this._allowDifferentTradingAccountsForEachTabCheckBox);
      this.Controls.Add(this._availableTradingColumnsAndDataControl);
      this.Controls.Add(this._orderPlacementMethodsControl);
      this.Name = "TradingDisplayPreferencesControl";
      this.Size = new System.Drawing.Size(303, 249);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
    
    private System.ComponentModel.IContainer components;
    private AvailableTradingColumnsAndDataControl _availableTradingColumnsAndDataControl;
    private System.Windows.Forms.CheckBox _allowDifferentTradingAccountsForEachTabCheckBox;
    private OrderPlacementMethodsControl _orderPlacementMethodsControl;
  }
}
