namespace QUAREVIA.Framework.UI.Charting
{
    /// <summary>
    ///     ChartElement's state.
    /// </summary>
    public enum ElementState
    {
        /// <summary>Element is in normal state. Cursor is outside the element region.</summary>
        Normal,

        /// <summary>Element is in hovered state. Cursor is inside the element region but no buttons are pressed.</summary>
        Hovered,

        /// <summary>Element is pressed, button holded. User clicked on the element by left mouse button.</summary>
        Pressed,

        /// <summary>User has toggled on or off the element.</summary>
        Toggle,

        /// <summary>Element not available.</summary>
        Disabled,
    }
}
