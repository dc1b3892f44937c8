using System;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Utility;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Accessories.StackedOrders
{
	// Please do not refer to this class in your code. It may be changed without a notice.
	internal sealed class ColorTableLayoutPanel : TableLayoutPanel
	{
		#region Constants -------------------------------------------------------
		private static readonly Color DEFAULT_BORDER_COLOR = Color.Black;
		/// <summary>
		/// The base style is forced to Single so the layout reserves one pixel between cells for
		/// the lines drawn in OnPaintBackground.
		/// </summary>
		private const TableLayoutPanelCellBorderStyle DEFAULT_CELL_BORDER_STYLE
			= TableLayoutPanelCellBorderStyle.Single;
		internal const int CELL_BORDER_WIDTH = 1;
		#endregion

		#region Fields ----------------------------------------------------------
		private Color _borderColor = DEFAULT_BORDER_COLOR;
		#endregion

		#region Properties (public) ---------------------------------------------
		[Browsable(true)]
		[Description("Color of the border lines.")]
		[Category("Appearance")]
		public Color BorderColor
		{
			[DebuggerStepThrough]
			get
			{
				return _borderColor;
			}

			set
			{
				// Storing color instead of Brush here because we don't want "dispose" the value here.
				ControlUtility.UpdateVisualProperty(ref _borderColor, value, this);
			}
		}

		public bool ShouldSerializeBorderColor()
		{
			// Keeps the designer from writing the colour when it equals the default.
			return BorderColor != DEFAULT_BORDER_COLOR;
		}

		public void ResetBorderColor()
		{
			BorderColor = DEFAULT_BORDER_COLOR;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(TableLayoutPanelCellBorderStyle.Single)]
		public new TableLayoutPanelCellBorderStyle CellBorderStyle
		{
			[DebuggerStepThrough]
			get
			{
				return TableLayoutPanelCellBorderStyle.Single;
			}

			set
			{
				QUAREVIAUtils.VerifyArgument(value == TableLayoutPanelCellBorderStyle.Single, "CellBorderStyle");
			}
		}
		#endregion

		#region Constructors ----------------------------------------------------
		public ColorTableLayoutPanel()
		{
			base.CellBorderStyle = DEFAULT_CELL_BORDER_STYLE;
		}
		#endregion

		#region Methods (protected) ---------------------------------------------
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			// Draws each cell's outline in BorderColor over the single-pixel gaps left by the base
			// style.
			using (var pen = new Pen(BorderColor))
			{
				//
				//  0  1  0    0  1  0  X
				//  1  1  1    1  1  1  X
				//  0  1  0    0  1  0  X
				//             X  X  X  +
				// (+ - is Corner) 
				//
				// Border between cells.
				var rect = new Rectangle();

				var rowHeights = GetRowHeights();
				var columnWidths = GetColumnWidths();

				// Each cell outline starts at the previous cell's origin plus its size plus one
				// border pixel; for widths 10 and 20 the columns start at x = 0 and x = 11.
				foreach (var rowHeight in rowHeights)
				{
					rect.Height = rowHeight;
					// X is reset at every row start; only Y carries over from the previous row.
					rect.X = 0;

					foreach (var columnWidth in columnWidths)
					{
						rect.Width = columnWidth;

						e.Graphics.DrawRectangle(pen, rect);

						// Shift right by cell with an inter-cell line ...
						rect.Offset(columnWidth + CELL_BORDER_WIDTH, 0);
					}

					// Shift down by cell with an inter-cell line ...
					rect.Offset(0, rowHeight + CELL_BORDER_WIDTH);
				}

				// Border around the panel.
				var displayRectangle = DisplayRectangle;
				// DrawRectangle covers width + 1 and height + 1 pixels, so shrinking by one keeps
				// the right and bottom edges inside the panel.
				--displayRectangle.Width;
				--displayRectangle.Height;
				e.Graphics.DrawRectangle(pen, displayRectangle);
			}
		}		
		#endregion
	}
}
