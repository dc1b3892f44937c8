namespace QUAREVIA.Framework.UI.Controls.MessageBox
{
    /// <summary>
    /// The icon shown beside the text of a framework message box.
    /// </summary>
    public enum MessageBoxIcon
    {
        /// <summary>A question mark.</summary>
        Question,

        /// <summary>An error sign.</summary>
        Error,

        /// <summary>A warning sign.</summary>
        Warning,

        /// <summary>An exclamation mark.</summary>
        Exclamation
    }
}
