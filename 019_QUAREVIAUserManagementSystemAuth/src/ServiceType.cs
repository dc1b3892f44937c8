/*
 * Byte flag set of service kinds. OptionsData, 48, equals RealTimeData (16) plus HistoricalData
 * (32), so testing for it needs both bits set.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable()]
    [Flags]
    public enum ServiceType : byte
    {
        Undefined = 0,
        DataServer = 1,
        QuoteServer = 2,
        NewsServer = 4,
        Gateway = 8,
        RealTimeData = 16,
        HistoricalData = 32,
        OptionsData = 48,
        LoginServer = 64,
        MetadataServer = 128,
    }
}
