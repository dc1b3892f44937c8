/*
 * Immutable record of a decoded option price status: the net change direction plus the old, stale,
 * yesterday and fast-market flags, built by LabelUtility.ConvertCdpOptionPriceStatus.
 */
namespace QUAREVIA.Market.Service.LabelComponents
{
    public sealed class OptionPriceStatusData
    {
        /// <summary>
        /// Shared instance with no net change and all flags false, returned for a missing status.
        /// </summary>
        public static OptionPriceStatusData Empty = new OptionPriceStatusData(NetChangeType.None, false, false, false, false);

        public OptionPriceStatusData(NetChangeType netChangeType, bool isOld, bool isStale, bool isYesterday, bool isFastMarket)
        {
            this.NetChangeType = netChangeType;
            this.IsOld = isOld;
            this.IsStale = isStale;
            this.IsYesterday = isYesterday;
            this.IsFastMarket = isFastMarket;
        }

        public NetChangeType NetChangeType { get; private set; }

        public bool IsOld { get; private set; }

        public bool IsStale { get; private set; }

        public bool IsYesterday { get; private set; }

        public bool IsFastMarket { get; private set; }
    }
}
