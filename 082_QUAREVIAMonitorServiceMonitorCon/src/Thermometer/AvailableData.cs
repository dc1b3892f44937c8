/*
 * Flags that name which kinds of thermometer data are available. All combines both bits.
 */
using System;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.Thermometer
{
    [Flags]
    public enum AvailableData
    {
        None = 0,
        ThermometerQuotes = 1,
        MarketData = 2,
        /// <summary>
        /// All is 1 | 2 = 3, so a test such as (value &amp; MarketData) != 0 holds for both
        /// MarketData and All.
        /// </summary>
        All = ThermometerQuotes | MarketData
    }
}
