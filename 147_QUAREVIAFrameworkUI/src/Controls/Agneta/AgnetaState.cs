namespace QUAREVIA.Framework.UI.Controls.Agneta
{
    /// <summary>
    /// State of an <see cref="AgnetaButton"/>: all groups expanded, all collapsed, or a mix chosen
    /// by the user.
    /// </summary>
    public enum AgnetaState
    {
        /// <summary>Some groups are expanded and some collapsed.</summary>
        SemiSelected,

        /// <summary>All groups are expanded.</summary>
        Selected,

        /// <summary>All groups are collapsed.</summary>
        Deselected
    }
}
