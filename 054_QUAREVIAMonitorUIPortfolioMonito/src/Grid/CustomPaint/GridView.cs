using System.Drawing;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint
{
/// <summary>
/// The grid view
/// </summary>
public class GridView : ThemedBandedGridView
	{
		/// <summary>
		/// Initializes an instance of the <see cref="GridView"/> class
		/// </summary>
		/// <param name="grid">The grid, containing new view</param>
		public GridView(DevExpress.XtraGrid.GridControl grid)
			: base(grid)
		{
		}


		//here LOKS methods come
		#region LOKs
		internal bool DoCalcCheckViewInfo()
		{
			// Exposes the view's CheckViewInfo to the painter, which calls it before each paint.
			return CheckViewInfo();
		}

		protected internal AppearanceObject GetRowHeaderAppearance(bool isRowSelected)
		{
			return isRowSelected ? Appearance.RowHeaderSelected : Appearance.RowHeader;
		}
		#endregion


		//here public access
		//properties
		protected internal bool HasFirstColumnWithRowHeaders
		{
			get { return FirstColumnAsRowHeaders && FirstVisibleColumn != null; }
		}
		

		//methods
		protected internal Color GetCellLineColor(bool isRowHeaderCell = false)
		{
			return isRowHeaderCell ? TableStyle.HeaderSplitterLeftColor : TableStyle.RowColumnDividerColor;
		}

		protected internal Color GetEmptyCellBackColor(int rowHandle)
		{
			// Row handle parity picks the colour: odd handles count as even rows, and so do odd
			// negative handles, since their remainder is -1 and not 1.
			bool isEvenRow = rowHandle % 2 == 1;
			return GetRowDefaultAppearance(isEvenRow).GetBackColor();
		}

		protected internal AppearanceObject GetRowDefaultAppearance(bool isEvenRow)
		{
			return isEvenRow ? PaintAppearance.EvenRow : PaintAppearance.OddRow;
		}
	}
}
