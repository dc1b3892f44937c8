/*
 * Provides a window's two rectangles: one tested against screens, one kept overlapping them.
 */
using System.Drawing;

namespace QUAREVIA.Framework.UI.WindowManagement.WindowPositioning
{
    public interface IPositioningData
    {
        Rectangle TestVisibilityRectangle { get; }

        Rectangle AlwaysVisibleRectangle { get; }
    }
}
