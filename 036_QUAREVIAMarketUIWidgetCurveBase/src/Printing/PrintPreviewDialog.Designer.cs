using System.Windows.Forms;
using System.Drawing.Printing;

using QUAREVIA.Framework.UI.Controls;
using Button = QUAREVIA.Framework.UI.Controls.Button.Button;


namespace QUAREVIA.Market.UI.Widget.CurveBase.Printing
{
  partial class PrintPreviewDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private PrintPreviewControl _printPreviewControl;
    private FlowLayoutPanel _panelButtons;
    private PrintDocument _printDocument;
    private PageSetupDialog _pageSetupDialog;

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
      this._printPreviewControl = new System.Windows.Forms.PrintPreviewControl();
      this._printDocument = new System.Drawing.Printing.PrintDocument();
      this._panelButtons = new System.Windows.Forms.FlowLayoutPanel();
      this._pageSetupDialog = new System.Windows.Forms.PageSetupDialog();
      Button buttonClose = new QUAREVIA.Framework.UI.Controls.Button.Button();
      Button buttonZoomOut = new QUAREVIA.Framework.UI.Controls.Button.Button();
      Button buttonZoomIn = new QUAREVIA.Framework.UI.Controls.Button.Button();
      Button buttonPrint = new QUAREVIA.Framework.UI.Controls.Button.Button();
      Button buttonReset = new QUAREVIA.Framework.UI.Controls.Button.Button();
      Button pageSetup = new Button();
      this._panelButtons.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonClose
      // 
      buttonClose.Anchor = System.Windows.Forms.AnchorStyles.Left;
      buttonClose.Image = null;
      buttonClose.Location = new System.Drawing.Point(408, 3);
      buttonClose.Name = "_buttonClose";
      buttonClose.Size = new System.Drawing.Size(75, 25);
      buttonClose.TabIndex = 6;
      buttonClose.Text = "Close";
      buttonClose.Toggle2 = false;
      buttonClose.UseVisualStyleBackColor = true;
      buttonClose.Click += new System.EventHandler(this.closeButtonClick);
      // 
      // buttonZoomOut
      // 
      buttonZoomOut.Anchor = System.Windows.Forms.AnchorStyles.Left;
      buttonZoomOut.Image = null;
      buttonZoomOut.Location = new System.Drawing.Point(165, 3);
      buttonZoomOut.Name = "_buttonZoomOut";
      buttonZoomOut.Size = new System.Drawing.Size(75, 25);
      buttonZoomOut.TabIndex = 5;
      buttonZoomOut.Text = "Zoom Out";
      buttonZoomOut.Toggle2 = false;
      buttonZoomOut.UseVisualStyleBackColor = true;
      buttonZoomOut.Click += new System.EventHandler(this.buttonZoomOutClick);
      // 
      // buttonZoomIn
      // 
      buttonZoomIn.Anchor = System.Windows.Forms.AnchorStyles.Left;
      buttonZoomIn.Image = null;
      buttonZoomIn.Location = new System.Drawing.Point(84, 3);
      buttonZoomIn.Name = "_buttonZoomIn";
      buttonZoomIn.Size = new System.Drawing.Size(75, 25);
      buttonZoomIn.TabIndex = 4;
      buttonZoomIn.Text = "Zoom In";
      buttonZoomIn.Toggle2 = false;
      buttonZoomIn.UseVisualStyleBackColor = true;
      buttonZoomIn.Click += new System.EventHandler(this.buttonZoomInClick);
      // 
      // buttonPrint
      // 
      buttonPrint.Anchor = System.Windows.Forms.AnchorStyles.Left;
      buttonPrint.Image = null;
      buttonPrint.Location = new System.Drawing.Point(3, 3);
      buttonPrint.Name = "_buttonPrint";
      buttonPrint.Size = new System.Drawing.Size(75, 25);
      buttonPrint.TabIndex = 0;
      buttonPrint.Text = "Print...";
      buttonPrint.Toggle2 = false;
      buttonPrint.UseVisualStyleBackColor = true;
      buttonPrint.Click += new System.EventHandler(this.printButtonClick);
      // 
      // buttonReset
      // 
      buttonReset.Anchor = System.Windows.Forms.AnchorStyles.Left;
      buttonReset.Image = null;
      buttonReset.Location = new System.Drawing.Point(327, 3);
      buttonReset.Name = "_buttonReset";
      buttonReset.Size = new System.Drawing.Size(75, 25);
      buttonReset.TabIndex = 7;
      buttonReset.Text = "Reset";
      buttonReset.Toggle2 = false;
      buttonReset.UseVisualStyleBackColor = true;
      buttonReset.Click += new System.EventHandler(this.buttonResetClick);
      // 
      // pageSetup
      // 
      pageSetup.Anchor = System.Windows.Forms.AnchorStyles.Left;
      pageSetup.Image = null;
      pageSetup.Location = new System.Drawing.Point(246, 3);
      pageSetup.Name = "pageSetup";
      pageSetup.Size = new System.Drawing.Size(75, 25);
      pageSetup.TabIndex = 8;
      pageSetup.Text = "Page Setup";
      pageSetup.Toggle2 = false;
      pageSetup.UseVisualStyleBackColor = true;
      pageSetup.Click += new System.EventHandler(this.pageSetupClick);
      // 
      // printPreviewControl
      // 
      this._printPreviewControl.AutoZoom = false;
      this._printPreviewControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._printPreviewControl.Document = this._printDocument;
      this._printPreviewControl.Location = new System.Drawing.Point(0, 31);
      this._printPreviewControl.Name = "_printPreviewControl";
      this._printPreviewControl.Size = new System.Drawing.Size(828, 621);
      this._printPreviewControl.TabIndex = 0;
      this._printPreviewControl.Zoom = 0.5355004277159966;
      // 
      // printDocument
      // 
      this._printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocumentPrintPage);
      // 
      // _panelButtons
      // 
      this._panelButtons.AutoSize = true;
      this._panelButtons.Controls.Add(buttonPrint);
      this._panelButtons.Controls.Add(buttonZoomIn);
      this._panelButtons.Controls.Add(buttonZoomOut);
      this._panelButtons.Controls.Add(pageSetup);
      this._panelButtons.Controls.Add(buttonReset);
      this._panelButtons.Controls.Add(buttonClose);
      this._panelButtons.Dock = System.Windows.Forms.DockStyle.Top;
      this._panelButtons.Location = new System.Drawing.Point(0, 0);
      this._panelButtons.Name = "_panelButtons";
      this._panelButtons.Size = new System.Drawing.Size(828, 31);
      this._panelButtons.TabIndex = 1;
      // 
      // _pageSetupDialog
      // 
      this._pageSetupDialog.Document = this._printDocument;
      this._pageSetupDialog.EnableMetric = true;
      // 
      // PrintPreviewDialog
      // 
      this.ClientSize = new System.Drawing.Size(828, 652);
      this.Controls.Add(this._printPreviewControl);
      this.Controls.Add(this._panelButtons);
      this.MinimumSize = new System.Drawing.Size(800, 600);
      this.Name = "PrintPreviewDialog";
      this.ShowInTaskbar = false;
      this.Text = "Print Preview";
      this.Load += new System.EventHandler(this.printPreviewDialogLoad);
      this.Resize += new System.EventHandler(this.printPreviewDialogResize);
      this._panelButtons.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
