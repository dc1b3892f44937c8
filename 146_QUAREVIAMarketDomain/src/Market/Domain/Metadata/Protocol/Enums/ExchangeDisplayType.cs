namespace QUAREVIA.Market.Domain.Metadata.Protocol.Enums
{
    /// <summary>
    /// How an exchange is shown in symbol lists.
    /// </summary>
    public enum ExchangeDisplayType : byte
    {
        /// <summary>Shown when the user is enabled for it.</summary>
        Display = 0,
        /// <summary>Shown greyed out unless the user is enabled for it.</summary>
        Greyed,
        /// <summary>Shown whenever the user is enabled for it, whatever the view mode.</summary>
        Override,
        /// <summary>Not shown.</summary>
        Hidden,
    }
}
