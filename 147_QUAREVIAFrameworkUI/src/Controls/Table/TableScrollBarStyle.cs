using QUAREVIA.Framework.UI.Controls.Types;

namespace QUAREVIA.Framework.UI.Controls.Table
{
    /// <summary>
    /// The look of a table's scroll bars, set by the dialogs that show the table so its scroll bars
    /// match their buttons. The DevExpress stand-in scrolls with the system scroll bars, which keep
    /// the system look whatever is set here.
    /// </summary>
    public class TableScrollBarStyle
    {
        /// <summary>The button style the scroll bars take.</summary>
        public AppearanceStyle Appearance { get; set; }
    }
}
