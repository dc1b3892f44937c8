namespace QUAREVIA.Framework.UI.Controls.MessageBox
{
    /// <summary>
    /// The answer a framework message box returns.
    /// </summary>
    public enum DialogResult
    {
        /// <summary>No answer: the box timed out, or no button stands for closing it.</summary>
        None,

        /// <summary>OK.</summary>
        OK,

        /// <summary>Cancel.</summary>
        Cancel,

        /// <summary>Yes.</summary>
        Yes,

        /// <summary>No.</summary>
        No
    }
}
