namespace QUAREVIA.Market.Domain.Metadata.Protocol.Enums
{
    /// <summary>
    /// Type of a field of the symbols a symbol search returns.
    /// </summary>
    public enum FieldType
    {
        /// <summary>Text.</summary>
        String = 0,
        /// <summary>32-bit integer.</summary>
        Integer,
        /// <summary>64-bit integer.</summary>
        Long,
        /// <summary>Byte.</summary>
        Byte,
        /// <summary>Decimal number.</summary>
        Decimal,
        /// <summary>Boolean.</summary>
        Boolean,
        /// <summary>Date and time.</summary>
        DateTime,
    }
}
