using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts
{
    /// <summary>
    /// The C++ interface of events set of the Shortcuts Editor control
    /// </summary>
    [ComVisible(true)]
    [Guid("1034AC49-6B26-401c-B1F6-FDC7B5B1740E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAxEditorControlEvents
    {
        /// <summary>
        /// Informs a container that a fresh list of shortcuts is needed.
        /// </summary>
        void ShortcutsInfoRequested(ref ShortcutInfo[] shortcutInfos);

       /// <summary>
        /// Informs a container that a list of default shortcuts is needed (e.g., user requested default shortcuts).
        /// </summary>
        void DefaultShortcutsInfoRequested(ref ShortcutInfo[] shortcutInfos);

        /// <summary>
        /// When it's possible gives an opportunity to a container choose another shortcut
        /// </summary>
        /// <param name="commandName">A unique shortcut name</param>
        /// <param name="shortcut">
        /// A proposed shortcut (composite of Keys and MouseButtons) to be applied to a command.
        /// </param>
        /// <returns>If <c>true</c> then a proposed shortcut is accepted</returns>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool ShortcutChanged(
            [MarshalAs(UnmanagedType.BStr)]string commandName,
            UInt32 shortcut);

        /// <summary>
        /// Provides a range of validation data for editor's view to use on presentation
        /// </summary>
        void ValidationInfoRequested(ref ValidationInfo[] validationData);
    }
}
