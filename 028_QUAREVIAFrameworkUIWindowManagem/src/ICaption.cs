/*
 * A caption as one Windows Forms Control, used by IWidget and IFrame.
 */
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public interface ICaption
    {
        Control Control { get; }
    }
}
