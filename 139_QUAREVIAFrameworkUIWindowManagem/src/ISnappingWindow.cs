/*
 * Lets a window expose its own snapping areas directly.
 */
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    public interface ISnappingWindow
    {
        SnappingArea[] SnappingAreas { get; }
    }
}
