namespace QUAREVIA.Market.UI.SymbolGroupTS.COM
{
    using System.Drawing;
    using System.Windows.Forms;
    using QUAREVIA.Market.UI.SymbolGroupTS.Controls;

    partial class SymbolGroupTSAxControl
    {
        private System.ComponentModel.IContainer components = null;

        protected SymbolGroupTSControl hostedControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.hostedControl = new SymbolGroupTSControl();
            this.hostedControl.SetSymbolGroupTSProvider(this);
            this.SuspendLayout();
            // 
            // hostedControl
            // 
            this.hostedControl.Dock = DockStyle.Fill;
            this.hostedControl.Location = new Point(0, 0);
            this.hostedControl.Name = "hostedControl";
            this.hostedControl.Size = new Size(504, 524);
            this.hostedControl.TabIndex = 4;
            // 
            // SymbolGroupTSAxControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.hostedControl);
            this.Name = "SymbolGroupTSAxControl";
            this.Size = new Size(504, 524);
            this.ResumeLayout(false);
        }
    }
}
