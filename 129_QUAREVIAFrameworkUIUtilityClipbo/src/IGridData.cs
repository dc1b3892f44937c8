/*
 * Whole grid for GridToClipboardFormatsConverter: column groups, rows, an optional
 * headers-intersection cell and the grid's colors.
 */
using System.Collections.Generic;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Utility.Clipboard
{
	public interface IGridData
	{
		IEnumerable<KeyValuePair<string, IList<string>>> Columns { get;  }

		IList<IGridRowData> Rows { get; }

		HeadersIntersectionCellData HeadersIntersectionCell { get; }

		Color HeaderBackColor { get; }

		Color HeaderForeColor { get; }

		Color OddRowColor { get; }

		Color EvenRowColor { get; }

		Color BorderColor { get; }
	}
}
