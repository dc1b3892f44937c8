/*
 * A frame that hosts widgets inside a Windows Form. It has a caption, visibility and a collapsed
 * flag, expanded size bounds, and a flag for belonging to the out-of-page node.
 */
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public interface IFrame
    {
        Form Form { get; set; }
        ICaption CaptionOfFrame { get; set; }
        void AddWidget(IWidget widget);
        void RemoveWidiget(IWidget widget);
        bool Visible { get; set; }
        bool Collapsed { get; set; }
        System.Drawing.Size ExpandedMinimumSize { get; set; }
        System.Drawing.Size ExpandedMaximumSize { get; set; }
        System.Drawing.Size ExpandedSize { get; set; }
        bool IsFrameBelongsToOutOfPage { get; set; }
    }
}
