using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts
{
    /// <summary>
    /// Defines a layout type which identifies the set of shortcuts already in place.
    /// In other words, it <i>hints</i> the standard QUAREVIA shortcuts already available and thus
    /// expecting a user who has changed default shortcuts while on one of these layouts.
    /// </summary>
    [ComVisible(true)]
    [Guid("A35462C2-C014-4967-8BEA-42F705F407C0")]
    public enum LayoutType
    {
        /// <summary>
        /// DOM Trader QUAREVIA shortcuts
        /// </summary>
        DOMTrader,

        /// <summary>
        /// Order Ticket QUAREVIA shortcuts
        /// </summary>
        OrderTicket,

        /// <summary>
        /// Order Desk QUAREVIA shortcuts
        /// </summary>
        OrderDesk,

        /// <summary>
        /// Split DOM Trader QUAREVIA shortcuts
        /// </summary>
        SplitDOMTrader,

        /// <summary>
		/// Hybrid Order Ticket QUAREVIA shortcuts
		/// </summary>
		HybridOrderTicket,

        /// <summary>
        /// Aggressive Order Ticket QUAREVIA shortcuts
        /// </summary>
        AggrTrader
    }

    /// <summary>
    /// The C++ interface of the Shortcuts Editor control
    /// </summary>
    [ComVisible(true)]
    [Guid("E0D15CD2-D560-45f3-AF22-110D066D7663")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAxEditorControl
    {
        /// <summary>
        /// Updates the appearance of editor's view to fit the styles of popular QUAREVIA layouts.
        /// Can be used once after editor initialization.
        /// </summary>
        void SetLayout(LayoutType layoutType);

        /// <summary>
        /// Updates a content of editor's view based on given shortcuts
        /// </summary>
        void UpdateShortcuts(ShortcutInfo[] shortcutInfos);

        /// <summary>
        /// Retrieves shortcuts from editor's view.
        /// </summary>
        /// <param name="empty">Specifies if shortcuts, which have an empty set of key and mouse code
        /// shortcuts should be included in or excluded from result.
        ///  </param>
        /// <returns>A list of shortcuts that are displayed by editor</returns>
        ShortcutInfo[] GetShortcuts([MarshalAs(UnmanagedType.VariantBool)]bool empty);
    }
}
