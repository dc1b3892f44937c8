/*
 * Ordered cells of one row; cell 0 may become the row header.
 */
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.Utility.Clipboard
{
	public interface IGridRowData
	{
		IList<IGridCellData> Cells { get; }
	}
}
