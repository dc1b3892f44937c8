using System.Windows.Forms;

using QUAREVIA.Framework.UI.Rendering;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Charting.Services
{
  /// <summary>
  /// Provides a way to interact with the external resources like Cursor and CursorPosition.
  /// </summary>
  public interface IWidgetServices
  {
    /// <summary>
    /// Gets or sets a cursor for the WidgetSite
    /// </summary>
    Cursor Cursor { get; set; }

    /// <summary>
    /// Gets or sets the cursor position in the client coordinate.
    /// </summary>
    Point CursorPosition { get; set; }

    /// <summary>
    /// Gets the keys pressed during the last mouse event (shift, alt, ctrl).
    /// </summary>
    Keys ModifierKeys { get; }
    
    /// <summary>
    /// Converts the specified point from client coordinate system to screen coordinate system
    /// </summary>
    /// <param name="point">A client point.</param>
    /// <returns>A screen point.</returns>
    Point PointToScreen(Point point);
  }
}
