/*
 * Vertical variant of the shared ScrollBar, chosen only by reporting IsHorizontal as false.
 */
namespace QUAREVIA.Framework.UI.Controls.ScrollBar
{
    /// <summary>Vertical <see cref="ScrollBar"/>.</summary>
    public class VScrollBar : ScrollBar
    {
        protected override bool IsHorizontal
        {
            get { return false; }
        }
    }
}
