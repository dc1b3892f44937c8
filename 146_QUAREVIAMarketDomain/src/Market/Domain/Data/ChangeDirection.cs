namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// Direction of the last change of a price, e.g. the last tick.
    /// </summary>
    public enum ChangeDirection
    {
        /// <summary>No direction is known.</summary>
        NotApplicable = 0,

        /// <summary>The price went up.</summary>
        Up,

        /// <summary>The price went down.</summary>
        Down,
    }
}
