namespace QUAREVIA.Market.Service.LabelComponents
{
    public enum LabelOutputType
    {
        /// <summary>
        /// Undefined is the zero value, so an unset field reads as Undefined.
        /// </summary>
        Undefined,
        Int,
        Bool,
        Double,
        DateTime,
        String,
        TimeSpan,
        Decimal,
        Int64,
        GroupedTradeVolume
    }
}
