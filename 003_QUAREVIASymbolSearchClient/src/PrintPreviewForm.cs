/*
 * Shows a DevExpress PrintingSystem document in a window that has a PrintControl below a row of
 * buttons for printing, paging, zooming and closing. ShowPrintPreview creates the form, passes the
 * printing system to AssingPrintSystemAndShowPrintPreview, and disposes the form once that call
 * returns. Each button click runs a PrintControl command only when the document is not still being
 * created and the page or zoom limit allows it. The SelectedPageChanged and ZoomChanged handlers
 * enable or disable the matching buttons using the same limits, so a button is only enabled when
 * pressing it would have an effect.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Control;

namespace QUAREVIA.SymbolSearch.Client
{
	public class PrintPreviewForm : Form
	{
		#region Constructors

		public PrintPreviewForm()
		{
			InitializeComponent();

			Icon = BrandingHelper.Instance.Icon;
		}

		#endregion

		#region Static Methods

		public static void ShowPrintPreview(PrintingSystem printingSystem)
		{
			// The using block disposes the form after the call returns; with showDialog true, that
			// happens only after the user closes the modal window.
			using (var printWindow = new PrintPreviewForm())
			{
				printWindow.AssingPrintSystemAndShowPrintPreview(printingSystem, true);
			}
		}

		#endregion

		#region Instance Fields

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraPrinting.Control.PrintControl printControl;
		private QUAREVIA.Framework.UI.Controls.Button.Button printButton;
		private QUAREVIA.Framework.UI.Controls.Button.Button nextPageButton;
		private QUAREVIA.Framework.UI.Controls.Button.Button previousPageButton;
		private QUAREVIA.Framework.UI.Controls.Button.Button zoomInButton;
		private QUAREVIA.Framework.UI.Controls.Button.Button zoomOutButton;
		private QUAREVIA.Framework.UI.Controls.Button.Button closeButton;

		#endregion

		#region Internal Properties

		internal PrintControl PrintControl
		{
			get
			{
				return printControl;
			}
		}

		internal Framework.UI.Controls.Button.Button PrintButton
		{
			get
			{
				return printButton;
			}
		}

		internal Framework.UI.Controls.Button.Button NextPageButton
		{
			get
			{
				return nextPageButton;
			}
		}

		internal Framework.UI.Controls.Button.Button PreviousPageButton
		{
			get
			{
				return previousPageButton;
			}
		}

		internal Framework.UI.Controls.Button.Button ZoomInButton
		{
			get
			{
				return zoomInButton;
			}
		}

		internal Framework.UI.Controls.Button.Button ZoomOutButton
		{
			get
			{
				return zoomOutButton;
			}
		}

		internal Framework.UI.Controls.Button.Button CloseButton
		{
			get
			{
				return closeButton;
			}
		}

		#endregion

		#region Event Handlers

		private void printButtonClick(object sender, EventArgs e)
		{
			// Printing is skipped while the document is still being created.
			if (!printControl.PrintingSystem.Document.IsCreating)
			{
				printControl.ExecCommand(PrintingSystemCommand.Print);
			}
		}

		private void nextPageButtonClick(object sender, EventArgs e)
		{
			// Paging needs at least two pages and a page after the selected one. Example: with 3
			// pages and page index 2 selected, 2 < 3 - 1 fails, so nothing happens on the last
			// page.
			if (!printControl.PrintingSystem.Document.IsCreating && printControl.PrintingSystem.Document.PageCount > 1
				&& printControl.SelectedPageIndex < printControl.PrintingSystem.Document.PageCount - 1)
			{
				printControl.ExecCommand(PrintingSystemCommand.ShowNextPage);
			}
		}

		private void previousPageButtonClick(object sender, EventArgs e)
		{
			if (!printControl.PrintingSystem.Document.IsCreating && printControl.PrintingSystem.Document.PageCount > 1
				&& printControl.SelectedPageIndex > 0)
			{
				printControl.ExecCommand(PrintingSystemCommand.ShowPrevPage);
			}
		}

		private void zoomInButtonClick(object sender, EventArgs e)
		{
			// Zooming needs only one page, unlike paging, and stops once Zoom reaches MaxZoom.
			if (!printControl.PrintingSystem.Document.IsCreating
				&& printControl.PrintingSystem.Document.PageCount > 0 && printControl.Zoom < printControl.MaxZoom)
			{
				printControl.ExecCommand(PrintingSystemCommand.ZoomIn);
			}
		}

		private void zoomOutButtonClick(object sender, EventArgs e)
		{
			if (!printControl.PrintingSystem.Document.IsCreating && printControl.PrintingSystem.Document.PageCount > 0
				&& printControl.Zoom > printControl.MinZoom)
			{
				printControl.ExecCommand(PrintingSystemCommand.ZoomOut);
			}
		}

		private void closeButtonClick(object sender, EventArgs e)
		{
			// This command has no guard, so closing works even while the document is still being
			// created.
			printControl.ExecCommand(PrintingSystemCommand.ClosePreview);
		}

		private void zoomChanged(object sender, EventArgs e)
		{
			// While the document is being created or has no pages, both zoom buttons are disabled;
			// otherwise each one turns off exactly at its limit, matching the guards in the click
			// handlers.
			if (!printControl.PrintingSystem.Document.IsCreating && printControl.PrintingSystem.Document.PageCount > 0)
			{
				zoomOutButton.Enabled = printControl.Zoom > printControl.MinZoom;
				zoomInButton.Enabled = printControl.Zoom < printControl.MaxZoom;
			}
			else 
			{
				zoomOutButton.Enabled = false;
				zoomInButton.Enabled = false;
			} 
		}

		private void selectedPageChanged(object sender, PageEventArgs e)
		{
			// Example: with 3 pages and index 0 selected, Next is enabled (0 < 2) and Previous is
			// disabled; a one-page document disables both.
			if (!printControl.PrintingSystem.Document.IsCreating && printControl.PrintingSystem.Document.PageCount > 1)
			{
				nextPageButton.Enabled = printControl.SelectedPageIndex < printControl.PrintingSystem.Document.PageCount - 1;
				previousPageButton.Enabled = printControl.SelectedPageIndex > 0;
			}
			else 
			{
				nextPageButton.Enabled = false;
				previousPageButton.Enabled = false;
			} 
		}

		#endregion

		#region Non Public Methods

		internal void AssingPrintSystemAndShowPrintPreview(PrintingSystem printingSystem, bool showDialog)
		{
			// The null check runs outside the try block, so an argument error reaches the caller
			// instead of being logged.
			QUAREVIAUtils.VerifyArgumentNotNull(printingSystem, "printingSystem");

			try
			{
				printControl.PrintingSystem = printingSystem;

				if (showDialog)
				{
					ShowDialog();
				}
				else
				{
					Show();
				}
			}
			catch (Exception ex)
			{
				// Once RethrowIfFatal returns, the failure is only logged, so the caller gets no
				// exception and the window may not have appeared.
				QUAREVIAUtils.RethrowIfFatal(ex);
				Log.Error(ex, "Failed to show print preview window.");
			}
		}

		#endregion

		#region Component Designer Generated Code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// The PrintControl starts at y 36, below the 23-pixel buttons at y 7, and its 374 by 250
		/// size fills the 374 by 286 client area exactly. Because it is anchored on all four sides,
		/// it keeps filling the form as the form resizes, and the form opens maximized.
		/// </summary>
		private void InitializeComponent()
		{
			this.printControl = new DevExpress.XtraPrinting.Control.PrintControl();
			this.printButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this.nextPageButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this.previousPageButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this.zoomInButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this.zoomOutButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this.closeButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this.SuspendLayout();
			// 
			// printControl
			// 
			this.printControl.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right);
			this.printControl.BackColor = Color.Empty;
			this.printControl.ForeColor = Color.Empty;
			this.printControl.IsMetric = true;
			this.printControl.Location = new Point(0, 36);
			this.printControl.Name = "printControl";
			this.printControl.Size = new Size(374, 250);
			this.printControl.TabIndex = 0;
			this.printControl.TooltipFont = new Font("Tahoma", 8.25F);
			this.printControl.SelectedPageChanged += new DevExpress.XtraPrinting.PageEventHandler(this.selectedPageChanged);
			this.printControl.ZoomChanged += new System.EventHandler(this.zoomChanged);
			// 
			// printButton
			// 
			this.printButton.Image = null;
			this.printButton.Location = new System.Drawing.Point(7, 7);
			this.printButton.Name = "printButton";
			this.printButton.Padding = new System.Windows.Forms.Padding(0, 4, 0, 2);
			this.printButton.Size = new System.Drawing.Size(42, 23);
			this.printButton.TabIndex = 1;
			this.printButton.Text = "P&rint...";
			this.printButton.Toggle2 = false;
			this.printButton.UseVisualStyleBackColor = true;
			this.printButton.Click += new System.EventHandler(this.printButtonClick);
			// 
			// nextPageButton
			// 
			this.nextPageButton.Image = null;
			this.nextPageButton.Location = new System.Drawing.Point(53, 7);
			this.nextPageButton.Name = "nextPageButton";
			this.nextPageButton.Padding = new System.Windows.Forms.Padding(0, 4, 0, 2);
			this.nextPageButton.Size = new System.Drawing.Size(62, 23);
			this.nextPageButton.TabIndex = 2;
			this.nextPageButton.Text = "Next Page";
			this.nextPageButton.Toggle2 = false;
			this.nextPageButton.UseVisualStyleBackColor = true;
			this.nextPageButton.Click += new System.EventHandler(this.nextPageButtonClick);
			// 
			// previousPageButton
			// 
			this.previousPageButton.Image = null;
			this.previousPageButton.Location = new System.Drawing.Point(119, 7);
			this.previousPageButton.Name = "previousPageButton";
			this.previousPageButton.Padding = new System.Windows.Forms.Padding(0, 4, 0, 2);
			this.previousPageButton.Size = new System.Drawing.Size(84, 23);
			this.previousPageButton.TabIndex = 3;
			this.previousPageButton.Text = "Previous Page";
			this.previousPageButton.Toggle2 = false;
			this.previousPageButton.UseVisualStyleBackColor = true;
			this.previousPageButton.Click += new System.EventHandler(this.previousPageButtonClick);
			// 
			// zoomInButton
			// 
			this.zoomInButton.Image = null;
			this.zoomInButton.Location = new System.Drawing.Point(207, 7);
			this.zoomInButton.Name = "zoomInButton";
			this.zoomInButton.Padding = new System.Windows.Forms.Padding(0, 4, 0, 2);
			this.zoomInButton.Size = new System.Drawing.Size(52, 23);
			this.zoomInButton.TabIndex = 4;
			this.zoomInButton.Text = "Zoom In";
			this.zoomInButton.Toggle2 = false;
			this.zoomInButton.UseVisualStyleBackColor = true;
			this.zoomInButton.Click += new System.EventHandler(this.zoomInButtonClick);
			// 
			// zoomOutButton
			// 
			this.zoomOutButton.Image = null;
			this.zoomOutButton.Location = new System.Drawing.Point(263, 7);
			this.zoomOutButton.Name = "zoomOutButton";
			this.zoomOutButton.Padding = new System.Windows.Forms.Padding(0, 4, 0, 2);
			this.zoomOutButton.Size = new System.Drawing.Size(61, 23);
			this.zoomOutButton.TabIndex = 5;
			this.zoomOutButton.Text = "Zoom Out";
			this.zoomOutButton.Toggle2 = false;
			this.zoomOutButton.UseVisualStyleBackColor = true;
			this.zoomOutButton.Click += new System.EventHandler(this.zoomOutButtonClick);
			// 
			// closeButton
			// 
			this.closeButton.Image = null;
			this.closeButton.Location = new System.Drawing.Point(328, 7);
			this.closeButton.Name = "closeButton";
			this.closeButton.Padding = new System.Windows.Forms.Padding(0, 4, 0, 2);
			this.closeButton.Size = new System.Drawing.Size(39, 23);
			this.closeButton.TabIndex = 6;
			this.closeButton.Text = "Close";
			this.closeButton.Toggle2 = false;
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += new System.EventHandler(this.closeButtonClick);
			// 
			// PrintPreviewForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 14F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(374, 286);
			this.Controls.Add(this.printControl);
			this.Controls.Add(this.printButton);
			this.Controls.Add(this.nextPageButton);
			this.Controls.Add(this.previousPageButton);
			this.Controls.Add(this.zoomInButton);
			this.Controls.Add(this.zoomOutButton);
			this.Controls.Add(this.closeButton);
			this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.MinimumSize = new Size(382, 320);
			this.Name = "PrintPreviewForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Print Preview";
			this.WindowState = FormWindowState.Maximized;
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
