namespace QUAREVIA.Framework.UI.Controls.ColorPicker
{
    /// <summary>
    /// How a colour cell shows its colour.
    /// </summary>
    public enum ColorChipType
    {
        /// <summary>A filled swatch (a background colour).</summary>
        Background,

        /// <summary>A letter in the colour (a foreground colour).</summary>
        Foreground,

        /// <summary>A letter in the colour (the same as <see cref="Foreground"/>).</summary>
        ForeColor,

        /// <summary>A letter in the colour (the colour of a text).</summary>
        Text
    }
}
