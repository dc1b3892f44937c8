/*
 * Describes a rectangular block of worksheet cells by its top-left cell and its size in cells,
 * built from numbers or an Excel range and turned back into a range on a given sheet.
 */
namespace Excel2IC
{
	public class CellRect
	{
		public int Left;

		public int Top;

		public int Width;

		public int Height;

		public CellRect(int left, int top, int width, int height)
		{
			this.Left = left;
			this.Top = top;
			this.Width = width;
			this.Height = height;
		}

		public CellRect(Microsoft.Office.Interop.Excel.Range range)
		{
			this.Left = range.Column;
			this.Top = range.Row;
			this.Width = range.Columns.Count;
			this.Height = range.Rows.Count;
		}

		public int Right
		{
			get
			{
				// Inclusive last column: Left 3 with Width 2 gives Right 4.
				return this.Left + this.Width - 1;
			}
		}

		public int Bottom
		{
			get
			{
				return this.Top + this.Height - 1;
			}
		}

		public bool Intersect(CellRect other)
		{
			// Overlap on both axes; rectangles that only share an edge do not intersect, and null
			// never does.
			return other != null && this.Left < other.Left + other.Width && other.Left < this.Left + this.Width && this.Top < other.Top + other.Height && other.Top < this.Top + this.Height;
		}

		public Microsoft.Office.Interop.Excel.Range ToExcelRange(Microsoft.Office.Interop.Excel.Worksheet sheet)
		{
			return sheet.Range[sheet.Cells[this.Top, this.Left], sheet.Cells[this.Bottom, this.Right]];
		}
	}
}
