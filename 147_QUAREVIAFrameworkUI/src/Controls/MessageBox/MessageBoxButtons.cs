namespace QUAREVIA.Framework.UI.Controls.MessageBox
{
    /// <summary>
    /// The standard button sets of a framework message box.
    /// </summary>
    public enum MessageBoxButtons
    {
        /// <summary>An OK button.</summary>
        OK,

        /// <summary>OK and Cancel buttons.</summary>
        OKCancel,

        /// <summary>Yes and No buttons.</summary>
        YesNo
    }
}
