using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Interop.ComponentsContract
{
    /// <summary>
    /// A window that can be a tab of a tabbed window: it gives the tab header its title and tooltip,
    /// takes the name the user gives the tab, and is told when its tab is brought to the front or
    /// leaves it.
    /// </summary>
    public interface ITabWindowAx
    {
        /// <summary>Text of the tab header.</summary>
        string TabTitle { get; }

        /// <summary>Lines of the tab header's tooltip, each with its font style.</summary>
        IList<Pair<FontStyle, string>> TabTooltip { get; }

        /// <summary>Sets the name the user gave the window; empty restores the default title.</summary>
        void SetCustomName(string customName);

        /// <summary>The window's tab was brought to the front.</summary>
        void Activate();

        /// <summary>The window's tab left the front.</summary>
        void Deactivate();
    }
}
