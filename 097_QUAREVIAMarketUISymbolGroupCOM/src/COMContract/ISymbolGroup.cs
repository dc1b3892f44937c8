using System.Runtime.InteropServices;

using QUAREVIA.Market.UI.Preferences.COMContract;
using AppearanceStyle = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle;

namespace QUAREVIA.Market.UI.SymbolGroup.COMContract
{
    /// <summary>
    /// What the host calls on the symbol-group editor: its host, showing a new or an existing
    /// group, the window bounds and the editor's limits and look.
    /// </summary>
    [ComVisible(true)]
    public interface ISymbolGroup
    {
        /// <summary>Sets the host that holds the groups and resolves symbols.</summary>
        void SetHost(ISymbolGroupHost host);

        /// <summary>Shows the editor for a new group.</summary>
        void ShowNewGroup();

        /// <summary>Shows the editor for <paramref name="group"/>.</summary>
        void ShowExistingGroup(ref GroupInfo group);

        /// <summary>Reloads the group being edited from the host.</summary>
        void UpdateCurrentGroup();

        /// <summary>Moves and sizes the editor window.</summary>
        void SetLocationSizePreferences(ref LocationSizePreferences preferences);

        /// <summary>Returns the editor window's bounds.</summary>
        void GetLocationSizePreferences(out LocationSizePreferences preferences);

        /// <summary>Gets or sets the most symbols a group may hold.</summary>
        int SymbolCountLimit { get; set; }

        /// <summary>Returns the name of the group being edited.</summary>
        string GetCurrentSymbolGroupName();

        /// <summary>Gets or sets the look of the editor's buttons and lists.</summary>
        AppearanceStyle AppearanceStyle { get; set; }

        /// <summary>Gets or sets the longest group name allowed.</summary>
        int SymbolGroupNameMaxLength { get; set; }
    }
}
