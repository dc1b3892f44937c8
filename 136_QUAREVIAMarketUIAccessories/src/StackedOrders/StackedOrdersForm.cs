/*
 * Borderless, semi-transparent form with a draggable caption label and a flat CLOSE button above
 * an orders grid that fills the rest. Text and BackColor go to the caption row, and AdjustSize
 * fits the form to the grid's best-fit size, including after each user move or resize ends.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Market.UI.Accessories.StackedOrders
{
	internal sealed class StackedOrdersForm : Form
	{
		private static readonly Color HEADER_COLOR = Color.White;

		private IContainer components;

		private OrdersGridControl _ordersGridControl;
		private Button _buttonClose;
		private ColorTableLayoutPanel _tableLayout;
		private Label _labelCaption;

		public StackedOrdersForm()
		{
			InitializeComponent();

			_labelCaption.BackColor = HEADER_COLOR;
			_buttonClose.BackColor = HEADER_COLOR;
		}

		#region Properties

		/// <summary>
		/// Before InitializeComponent creates the label, Text falls back to the form's own text.
		/// </summary>
		public override string Text
		{
			get
			{
				if (_labelCaption == null)
				{
					return base.Text;
				}

				return _labelCaption.Text;
			}
			set
			{
				if (_labelCaption != null)
				{
					_labelCaption.Text = value;
				}
				else
				{
					base.Text = value;
				}
			}
		}

		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				if (_labelCaption != null && _buttonClose != null)
				{
					_labelCaption.BackColor = value;
					_buttonClose.BackColor = value;
				}

				base.BackColor = value;
			}
		}

		public OrdersGridControl OrdersGrid
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return _ordersGridControl;
			}
		}

		#endregion

		public void AdjustSize()
		{
			// +2 for left/right FSeries border, +3 for top border.
			Size gridNewSize = _ordersGridControl.AdjustForBestFit();
			// Example: a best-fit grid of 300×200 with a 15-pixel caption gives a 302×218 form.
			Size = gridNewSize + new Size(2, 3 + _labelCaption.Height);
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_EXITSIZEMOVE = 0x0232;

			// Default processing runs first, so the refit to the grid comes after a user move or
			// resize has finished.
			base.WndProc(ref m);

			switch (m.Msg)
			{
				case WM_EXITSIZEMOVE:
					AdjustSize();
					break;
				case 0x036C:
					m.Result = new System.IntPtr(1);
					break;
			}
		}

		private void onCloseClick(object sender, System.EventArgs e)
		{
			Close();
		}

		private void onClosePaint(object sender, PaintEventArgs e)
		{
			// The button has no Text, so its caption is drawn here, centered horizontally, one
			// pixel right of center and one pixel down.
			SizeF textSize = e.Graphics.MeasureString("CLOSE", _buttonClose.Font);
			PointF textPt = new PointF(_buttonClose.Width / 2f - textSize.Width / 2f + 1, 1f);
			e.Graphics.DrawString("CLOSE", _buttonClose.Font, new SolidBrush(_buttonClose.ForeColor), textPt);
		}

		private void onCaptionMouseDown(object sender, MouseEventArgs e)
		{
			// Only a single left click starts a drag; releasing capture and sending a caption-area
			// button-down lets the system move the form as if its title bar were grabbed.
			if (e.Button == MouseButtons.Left && e.Clicks == 1)
			{
				//Allow to drag form's body by being clicked on label.
				Win32.ReleaseCapture();
				Win32.SendMessage(Handle, Win32.WM_NCLBUTTONDOWN, Win32.HT_CAPTION, System.IntPtr.Zero);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			_tableLayout = new QUAREVIA.Market.UI.Accessories.StackedOrders.ColorTableLayoutPanel();
			_ordersGridControl = new QUAREVIA.Market.UI.Accessories.StackedOrders.OrdersGridControl();
			_labelCaption = new System.Windows.Forms.Label();
			_buttonClose = new System.Windows.Forms.Button();
			_tableLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tableLayout
			// 
			_tableLayout.ColumnCount = 2;
			_tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_tableLayout.Controls.Add(_ordersGridControl, 0, 1);
			_tableLayout.Controls.Add(_labelCaption, 0, 0);
			_tableLayout.Controls.Add(_buttonClose, 1, 0);
			_tableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			_tableLayout.Location = new System.Drawing.Point(0, 0);
			_tableLayout.Name = "_tableLayout";
			_tableLayout.RowCount = 2;
			_tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			_tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_tableLayout.Size = new System.Drawing.Size(600, 432);
			_tableLayout.TabIndex = 0;
			// 
			// _ordersGridControl
			// 
			_tableLayout.SetColumnSpan(_ordersGridControl, 2);
			_ordersGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			_ordersGridControl.Location = new System.Drawing.Point(1, 17);
			_ordersGridControl.Margin = new System.Windows.Forms.Padding(0);
			_ordersGridControl.Name = "_ordersGridControl";
			_ordersGridControl.Size = new System.Drawing.Size(598, 414);
			_ordersGridControl.TabIndex = 2;
			// 
			// _labelCaption
			// 
			_labelCaption.Dock = System.Windows.Forms.DockStyle.Top;
			_labelCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			_labelCaption.Location = new System.Drawing.Point(1, 1);
			_labelCaption.Margin = new System.Windows.Forms.Padding(0);
			_labelCaption.Name = "_labelCaption";
			_labelCaption.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
			_labelCaption.Size = new System.Drawing.Size(558, 15);
			_labelCaption.TabIndex = 0;
			_labelCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			_labelCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.onCaptionMouseDown);
			// 
			// _buttonClose
			// 
			_buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			_buttonClose.Dock = System.Windows.Forms.DockStyle.Top;
			_buttonClose.FlatAppearance.BorderSize = 0;
			_buttonClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Silver;
			_buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			_buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			_buttonClose.Location = new System.Drawing.Point(560, 1);
			_buttonClose.Margin = new System.Windows.Forms.Padding(0);
			_buttonClose.Name = "_buttonClose";
			_buttonClose.Size = new System.Drawing.Size(39, 15);
			_buttonClose.TabIndex = 1;
			_buttonClose.TabStop = false;
			_buttonClose.Paint += new System.Windows.Forms.PaintEventHandler(this.onClosePaint);
			_buttonClose.Click += new System.EventHandler(this.onCloseClick);
			// 
			// StackedOrdersForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = _buttonClose;
			this.ClientSize = new System.Drawing.Size(600, 432);
			this.ControlBox = false;
			this.Controls.Add(_tableLayout);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StackedOrdersForm";
			this.Opacity = 0.90000000000000002D;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "StackedOrdersForm";
			_tableLayout.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
