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
        /// <summary>The buttons' names of the normal state.</summary>
        Plain = Normal,
        /// <summary>The buttons' names of the hovered state.</summary>
        HoverOn = Hovered,
        MouseOverHot = Hovered,
        /// <summary>The buttons' names of the pressed state.</summary>
        Down = Pressed,
        MouseDownHot = Pressed,
        /// <summary>The buttons' names of the toggled-on state.</summary>
        Selected = Toggle,
        Select = Toggle,
        HighlightedPressed = Toggle,
        /// <summary>The buttons' name of the unavailable state.</summary>
        Hidden = Disabled,
    }
}
