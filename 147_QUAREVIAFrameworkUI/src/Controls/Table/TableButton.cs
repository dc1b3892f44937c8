namespace QUAREVIA.Framework.UI.Controls.Table
{
    /// <summary>A button a table draws in a row header.</summary>
    public enum TableButton
    {
        /// <summary>No button.</summary>
        None,

        /// <summary>A plus: the row's children are collapsed and can be expanded.</summary>
        Plus,

        /// <summary>A minus: the row's children are shown and can be collapsed.</summary>
        Minus,
    }
}
