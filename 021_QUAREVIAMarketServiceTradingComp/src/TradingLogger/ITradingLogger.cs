/*
 * Declares a sink that takes trading log text as one string.
 */
namespace QUAREVIA.Market.Service.TradingComponentsContract.TradingLogger
{
    public interface ITradingLogger
    {
        void Log(string logData);
    }
}
