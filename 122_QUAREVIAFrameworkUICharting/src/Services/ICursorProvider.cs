using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Defines a set of commonly used cursors.
	/// </summary>
	public enum CursorType
	{
		/// <summary>Specifies the shape Cursors.AppStarting.</summary>
		AppStarting,
		/// <summary>Specifies the standard arrow Cursors.Arrow.</summary>
		Arrow,
		/// <summary>Specifies the Cursors.Cross.</summary>
		Cross,
		/// <summary>Specifies the default Cursors.Default.</summary>
		Default,
		/// <summary>Specifies the Cursors.Hand.</summary>
		Hand,
		/// <summary>Specifies the Cursors.Help.</summary>
		Help,
		/// <summary>Specifies the Cursors.HSplit.</summary>
		HSplit,
		/// <summary>Specifies the Cursors.IBeam.</summary>
		IBeam,
		/// <summary>Specifies the Cursors.No.</summary>
		No,
		/// <summary>Specifies the Cursors.NoMove2D.</summary>
		NoMove2D,
		/// <summary>Specifies the Cursors.NoMoveHoriz.</summary>
		NoMoveHoriz,
		/// <summary>Specifies the Cursors.NoMoveVert.</summary>
		NoMoveVert,
		/// <summary>Specifies the Cursors.PanEast.</summary>
		PanEast,
		/// <summary>Specifies the Cursors.PanNE.</summary>
		PanNE,
		/// <summary>Specifies the Cursors.PanNorth.</summary>
		PanNorth,
		/// <summary>Specifies the Cursors.PanNW.</summary>
		PanNW,
		/// <summary>Specifies the Cursors.PanSE.</summary>
		PanSE,
		/// <summary>Specifies the Cursors.PanSouth.</summary>
		PanSouth,
		/// <summary>Specifies the Cursors.PanSW.</summary>
		PanSW,
		/// <summary>Specifies the Cursors.PanWest.</summary>
		PanWest,
		/// <summary>Specifies the Cursors.SizeAll.</summary>
		SizeAll,
		/// <summary>Specifies the Cursors.SizeNESW.</summary>
		SizeNESW,
		/// <summary>Specifies the Cursors.SizeNS.</summary>
		SizeNS,
		/// <summary>Specifies the Cursors.SizeNWSE.</summary>
		SizeNWSE,
		/// <summary>Specifies the Cursors.SizeWE.</summary>
		SizeWE,
		/// <summary>Specifies the Cursors.UpArrow.</summary>
		UpArrow,
		/// <summary>Specifies the Cursors.VSplit.</summary>
		VSplit,
		/// <summary>Specifies the Cursors.WaitCursor.</summary>
		WaitCursor,
		/// <summary>Specifies the Cursors.Grab.</summary>
		Grab,
		/// <summary>The curve control's names of Cursors.SizeWE.</summary>
		ResizeEast = SizeWE,
		HorizontalSize = SizeWE
	}

	/// <summary>
	/// Allows to set up a cursor for a ChartElement.
	/// </summary>
	public interface ICursorProvider
	{
		/// <summary>
		/// Sets a cursor for the specified ChartElement.
		/// <para>Removes the cursor of the specified element from the dictionary in case the value of this cursor equals Cursors.Default.</para>
		/// </summary>
		/// <param name="element">A ChartElement to set the cursor for.</param>
		/// <param name="cursor">A cursor to be set.</param>
		void SetCursor(ChartElement element, Cursor cursor);

		/// <summary>
		/// Sets a cursor for the specified ChartElement.
		/// <para>Removes the cursor of the specified element from the dictionary in case the value of this cursor equals Cursors.Default.</para>
		/// </summary>
		/// <param name="element">A ChartElement to set the cursor for.</param>
		/// <param name="cursorType">A cursor type to be set.</param>
		void SetCursor(ChartElement element, CursorType cursorType);

		/// <summary>
		/// Gets the most top cursor for a ChartElement or a Cursor, if the specified ChartElement is null.
		/// The method maps all Cursor names to corresponding CursorType and returns always built-in cursor.
		/// </summary>
		/// <param name="element"> A target ChartElement. If the value of element is null then the default cursor is returned.</param>
		/// <returns>The most top target ChartElement cursor.</returns>
		Cursor GetCursor(ChartElement element);
	}
}
