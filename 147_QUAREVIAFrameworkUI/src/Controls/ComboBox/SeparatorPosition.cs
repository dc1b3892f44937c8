namespace QUAREVIA.Framework.UI.Controls.ComboBox
{
    /// <summary>
    /// Where a drop-down list item draws its separator line.
    /// </summary>
    public enum SeparatorPosition
    {
        /// <summary>No separator.</summary>
        None,

        /// <summary>A line above the item.</summary>
        Above,

        /// <summary>A line at the top of the item (the same as <see cref="Above"/>).</summary>
        Top,

        /// <summary>A line after the item, closing the group it ends.</summary>
        Right
    }
}
