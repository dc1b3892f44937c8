using System;

namespace QUAREVIA.Framework.UI.Controls.ColorPicker
{
    /// <summary>
    /// The parts a <see cref="ColorPicker"/> shows.
    /// </summary>
    [Flags]
    public enum ColorPickerItems
    {
        /// <summary>Nothing.</summary>
        None = 0,

        /// <summary>The palette of predefined (web) colours.</summary>
        Web = 1,

        /// <summary>The custom colours and the button that adds one.</summary>
        Custom = 2,

        /// <summary>The "no colour" choice.</summary>
        NoColor = 4,

        /// <summary>Everything to pick a colour with: the palette and the custom colours.</summary>
        PickColor = Web | Custom,

        /// <summary>Everything.</summary>
        All = PickColor | NoColor,

        /// <summary>The parts shown unless told otherwise.</summary>
        Default = PickColor
    }
}
