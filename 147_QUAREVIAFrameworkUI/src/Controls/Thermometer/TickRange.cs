namespace QUAREVIA.Framework.UI.Controls.Thermometer
{
    /// <summary>
    /// Direction of the last tick, as a thermometer shows it.
    /// </summary>
    public enum TickRange
    {
        /// <summary>Not known.</summary>
        Undefined,

        /// <summary>The last tick went up.</summary>
        Upward,

        /// <summary>The last tick went down.</summary>
        Downward,

        /// <summary>The last tick did not move the price.</summary>
        Unchanged
    }
}
