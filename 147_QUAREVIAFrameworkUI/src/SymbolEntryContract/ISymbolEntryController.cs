using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.SymbolEntryContract
{
    /// <summary>
    /// Shows the symbol entry window.
    /// </summary>
    public interface ISymbolEntryController
    {
        /// <summary>
        /// Shows the symbol entry window over <paramref name="parent"/> at <paramref name="location"/>
        /// (screen coordinates); <paramref name="resultDelegate"/> receives the entry when the
        /// window closes.
        /// </summary>
        /// <param name="parent">The window the entry belongs to.</param>
        /// <param name="location">Where the entry window appears.</param>
        /// <param name="horizontalAlignment">Horizontal placement at the location.</param>
        /// <param name="verticalAlignment">Vertical placement at the location.</param>
        /// <param name="padding">Space around the entry window.</param>
        /// <param name="isStatusBarMode">Whether the entry is shown as a status bar (Tab then commits).</param>
        /// <param name="initialText">The text the entry starts with.</param>
        /// <param name="resultDelegate">Receives the outcome.</param>
        /// <param name="persistent">Whether the entry keeps what the user types as typed (lower case allowed).</param>
        void Show(Control parent, Point location, HorizontalAlignment horizontalAlignment,
                  System.Windows.Forms.VisualStyles.VerticalAlignment verticalAlignment, Padding padding, bool isStatusBarMode,
                  string initialText, SymbolEntryResultDelegate resultDelegate, bool persistent = false);
    }
}
