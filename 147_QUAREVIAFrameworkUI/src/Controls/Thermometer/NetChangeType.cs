namespace QUAREVIA.Framework.UI.Controls.Thermometer
{
    /// <summary>
    /// Direction of a price against its reference (net change), as coloured by nuggets and
    /// thermometers.
    /// </summary>
    public enum NetChangeType
    {
        /// <summary>Not known.</summary>
        None,

        /// <summary>Not known (no reference price yet).</summary>
        Unknown,

        /// <summary>No change.</summary>
        NoChange,

        /// <summary>No change (the price equals the reference).</summary>
        Unchanged,

        /// <summary>Price above the reference.</summary>
        Increase,

        /// <summary>Price below the reference.</summary>
        Decrease,

        /// <summary>Price above the reference (as shown on buttons).</summary>
        Up,

        /// <summary>Price below the reference (as shown on buttons).</summary>
        Down,

        /// <summary>Normal trading, away from the limits.</summary>
        Normal,

        /// <summary>Price close to the upper limit.</summary>
        ApproachingLimitUp,

        /// <summary>Price close to the lower limit.</summary>
        ApproachingLimitDown
    }
}
