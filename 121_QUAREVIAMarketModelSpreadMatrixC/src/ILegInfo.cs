/*
 * Describes one leg of a spread expression as read-only data: its operator, commodity, price
 * multiplier, trade ratio, instrument type and display names. GetStudyString returns a string for
 * a given symbol name.
 */
namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    public interface ILegInfo
    {
        bool IsContractTypeSupported { get; }
        string OperatorName { get; }
        string Commodity { get; }
        double PriceMultiplier { get; }
        double TradeRatio { get; }
        InstrumentTypes InstrumentType { get; }
        string RawName { get; }
        string CommodityDisplayShort { get; }
        string CommodityDescription { get; }
        string ContractDescription { get; }
        string RootSymbol { get; }

        string GetStudyString(string symbolName);
    }
}
