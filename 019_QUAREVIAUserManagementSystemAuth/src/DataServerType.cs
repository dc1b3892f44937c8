/*
 * Byte enum of data server kinds with display descriptions; values skip 2 and 3, and None takes
 * 255, the byte maximum.
 */
using System.ComponentModel;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    public enum DataServerType : byte
    {
        [Description("Real-Time")]
        RealTime = 0,
        [Description("Historical")]
        Historical = 1,
        [Description("Spread-Builder")]
        SpreadBuilder = 4,
        None = 255,
    }
}
