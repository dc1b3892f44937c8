/*
 * Immutable IGridData, filled in one constructor call and handed to
 * GridToClipboardFormatsConverter. Columns are pairs of a group caption and that group's column
 * captions, in display order, and Rows hold the cells of each row.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq.Expressions;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Utility.Clipboard
{
	[DebuggerStepThrough]
	public sealed class GridData : IGridData
	{
		public GridData(
			IEnumerable<KeyValuePair<string, IList<string>>> columns,
			IList<IGridRowData> rows,
			HeadersIntersectionCellData headersIntersectionCellData,
			Color headerBackColor,
			Color headerForeColor,
			Color borderColor,
			Color oddRowColor,
			Color evenRowColor)
		{
			Columns = QUAREVIAUtils.EnsureArgumentNotNull(columns, "columns");
			Rows = QUAREVIAUtils.EnsureArgumentNotNull(rows, "rows");
			// May be null. When it is set, the converter treats the first cell of every row as
			// that row's header, so every row must then carry that cell first.
			HeadersIntersectionCell = headersIntersectionCellData;
			HeaderBackColor = headerBackColor;
			HeaderForeColor = headerForeColor;
			BorderColor = borderColor;
			OddRowColor = oddRowColor;
			EvenRowColor = evenRowColor;
		}

		#region IGridData Members

		public IEnumerable<KeyValuePair<string, IList<string>>> Columns { get; }

		public IList<IGridRowData> Rows { get; }

		public HeadersIntersectionCellData HeadersIntersectionCell { get; }

		public Color HeaderBackColor { get; }

		public Color HeaderForeColor { get; }

		public Color OddRowColor { get; }

		public Color EvenRowColor { get; }

		public Color BorderColor { get; }

		#endregion
	}
}
