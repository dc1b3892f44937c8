namespace QUAREVIA.Trading.AlgoOrderMonitor.UI
{
using System.Drawing;

using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.Table.TreeList;

using QUAREVIA.Market.Service.VisualParametersContract;

/// <summary>
/// Style for grid.
/// </summary>
internal sealed class GridStyle
	{
	#region properties
	/// <summary>
	/// Background color of header.
	/// </summary>
	public Color HeaderBackColor { get; private set; }

	/// <summary>
	/// Text color of header.
	/// </summary>
	public Color HeaderTextColor { get; private set; }

	/// <summary>
	/// Color of header divider.
	/// </summary>
	public Color HeaderDividerColor { get; private set; }

	/// <summary>
	/// Color of header divider shadow.
	/// </summary>
	public Color HeaderDividerShadowColor { get; private set; }

	/// <summary>
	/// Text color.
	/// </summary>
	public Color TextColor { get; private set; }

	/// <summary>
	/// Color of dividers between rows and columns.
	/// </summary>
	public Color RowColumnDividerColor { get; private set; }

	/// <summary>
	/// Background color of odd rows.
	/// </summary>
	public Color OddRowBackColor { get; private set; }

	/// <summary>
	/// Background color of even rows.
	/// </summary>
	public Color EvenRowBackColor { get; private set; }

	/// <summary>
	/// Background color of selected cells.
	/// </summary>
	public Color SelectionBackColor { get; private set; }

	/// <summary>
	/// Foreground color of selected cells.
	/// </summary>
	public Color SelectionForeColor { get; private set; }

	/// <summary>
	/// Whether to use high contrast.
	/// </summary>
	public bool UseHighContrast { get; private set; }
	#endregion

	#region construction
	/// <summary>
	/// Initializes new instance.
	/// </summary>
	public GridStyle()
		{
		HeaderBackColor = Color.FromArgb(67, 67, 67);
		HeaderTextColor = Color.FromArgb(240, 240, 240);
		HeaderDividerColor = Color.FromArgb(95, 95, 95);
		// Derived from the divider color, so changing HeaderDividerColor also changes its shadow;
		// it must stay after that assignment.
		HeaderDividerShadowColor = ColorUtilities.GetShadowColor(HeaderDividerColor);
		TextColor = Color.FromArgb(240, 240, 240);
		RowColumnDividerColor = Color.FromArgb(60, 60, 60);
		// Odd rows are pure black and even rows slightly lighter, so alternate rows stay
		// distinguishable on the dark background.
		OddRowBackColor = Color.FromArgb(0, 0, 0);
		EvenRowBackColor = Color.FromArgb(33, 33, 33);
		// Selection colors follow the shared tree list defaults, so selection looks the same as in
		// other tables.
		SelectionBackColor = TreeListTableStyle.DefaultSelectedCellBackColor;
		SelectionForeColor = TreeListTableStyle.DefaultSelectedCellForeColor;
		UseHighContrast = true;
		}
	#endregion
	}
}
