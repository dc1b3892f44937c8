/*
 * An output that can be subscribed to and holds the current thermometer quote.
 */
using QUAREVIA.Market.Domain.Data.Output;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.Thermometer
{
    public interface IThermometerOutput : ISubscribableValueOutput
    {
        ThermometerQuote Value { get; }
    }
}
