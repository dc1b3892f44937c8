/*
 * Adds a synthetic strategy by its symbol string and returns nothing.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface ISyntheticStrategyProvider
    {
        void AddSyntheticStrategy(string symbol);
    }
}
