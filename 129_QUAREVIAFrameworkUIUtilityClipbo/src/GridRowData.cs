/*
 * One row of grid cells. Constructors that take a caption build a cell from it and put it in front
 * of the given cells. The converter uses that first cell as the row header when the grid has a
 * headers-intersection cell. The plain constructor keeps the cells as given.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Utility.Clipboard
{
	[DebuggerStepThrough]
	public sealed class GridRowData : IGridRowData
	{
		#region Constructor(s)

		public GridRowData(IEnumerable<IGridCellData> cells)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(cells, "cells");
			// Copies the sequence, so later changes to the source do not reach the row.
			_cells = new List<IGridCellData>(cells);
		}

		public GridRowData(string caption,
			HorizontalAlignment alignment,
			IEnumerable<IGridCellData> cells)
			: this(caption, FontStyle.Regular, Color.Black, alignment, cells)
		{
		}

		public GridRowData(
			string caption,
			FontStyle fontStyle,
			Color textColor,
			HorizontalAlignment alignment,
			IEnumerable<IGridCellData> cells)
			: this(caption, fontStyle, textColor, alignment, null, cells)
		{
		}

		public GridRowData(
			string caption,
			FontStyle fontStyle,
			Color textColor,
			HorizontalAlignment alignment,
			Color? bgColor,
			IEnumerable<IGridCellData> cells)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(cells, "cells");
			_cells = new List<IGridCellData>();
			_cells.Add(new GridCellData(bgColor, textColor, alignment, fontStyle, caption));
			_cells.AddRange(cells);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Hands out the internal list itself, so edits made through it change the row.
		/// </summary>
		public IList<IGridCellData> Cells => _cells;

		#endregion

		#region Private Fields

		private readonly List<IGridCellData> _cells;

		#endregion
	}
}
