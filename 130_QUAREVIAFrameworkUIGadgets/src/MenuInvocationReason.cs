using System;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.WindowManagement;

namespace QUAREVIA.Framework.UI.Gadgets
{
    /// <summary>
    /// Enumeration of menu invocation reasons.
    /// </summary>
    [Flags]
    enum MenuInvocationReason
    {
        /// <summary>
        /// Context menu.
        /// </summary>
        ContextMenu = 0,

        /// <summary>
        /// Left button clicked on icon.
        /// </summary>
        LeftButtonClickOnIcon = 0x1
    }
}
