/*
 * Int-backed flag set that matches ServiceType value for value through 128 and adds MobileServer
 * 256 and SymbolSearchServer 512, which would not fit in a byte.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable()]
    [Flags]
    public enum ServiceTypeExt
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
        MobileServer = 256,
        SymbolSearchServer = 512,
    }
}
