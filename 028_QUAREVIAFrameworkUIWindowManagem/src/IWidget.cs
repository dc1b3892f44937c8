/*
 * Minimal widget contract: one Windows Forms Control plus a settable caption.
 */
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public interface IWidget
    {
        ICaption Caption { get; set; }
        Control Control { get; }
    }
}
