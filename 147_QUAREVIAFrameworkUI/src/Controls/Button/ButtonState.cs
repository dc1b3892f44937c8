namespace QUAREVIA.Framework.UI.Controls.Button
{
    /// <summary>
    /// The visual state a framework button is painted in.
    /// </summary>
    public enum ButtonState
    {
        /// <summary>Enabled, the mouse is elsewhere.</summary>
        Normal,

        /// <summary>The mouse is over the button.</summary>
        Hover,

        /// <summary>The mouse button is held down on the button.</summary>
        Pressed,

        /// <summary>A two-state button stays down.</summary>
        Pushed,

        /// <summary>The button is disabled.</summary>
        Disabled,

        /// <summary>Painted without any mouse feedback (for images of buttons inside tables).</summary>
        Mouseless
    }
}
