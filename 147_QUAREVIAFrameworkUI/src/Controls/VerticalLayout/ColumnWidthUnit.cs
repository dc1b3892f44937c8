namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>
    /// Unit in which a <see cref="ColumnWidth"/> is given. All units except <see cref="Pixel"/>
    /// scale with a font, so a column keeps its proportions when the dialog font changes.
    /// </summary>
    public enum ColumnWidthUnit
    {
        /// <summary>Plain pixels.</summary>
        Pixel,

        /// <summary>Em of the grid font (the font size in pixels).</summary>
        Em,

        /// <summary>Line height of the grid font.</summary>
        FontHeight,

        /// <summary>Em of the system dialog font, independent of the grid font.</summary>
        RelativeToSystemFontSize
    }
}
