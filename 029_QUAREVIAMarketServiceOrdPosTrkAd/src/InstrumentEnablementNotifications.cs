/*
 * Bit flags for which enablement data has arrived: one bit for allowed instruments and one for
 * order options; None is 0.
 */
using System;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    [Flags]
    public enum InstrumentEnablementNotifications
    {
        None = 0x00,
        AllowedInstrumentsEnablementsReceived = 0x01,
        OrderOptionsEnablementsReceived = 0x02,
        /// <summary>
        /// All is 0x01 | 0x02, so (value &amp; All) == All holds only once both bits are set;
        /// Received and the two later names are aliases of these values.
        /// </summary>
        All = 0x03,

        /// <summary>
        /// Every enablement notification received (024 TradingStateProvider).
        /// </summary>
        Received = All,

        /// <summary>Same as OrderOptionsEnablementsReceived (128 InstrumentEnablementNotificationObserver).</summary>
        ClientTradingEnablements = OrderOptionsEnablementsReceived,

        /// <summary>Same as AllowedInstrumentsEnablementsReceived (128 InstrumentEnablementNotificationObserver).</summary>
        InstrumentsTradingEnablements = AllowedInstrumentsEnablementsReceived,
    }
}
